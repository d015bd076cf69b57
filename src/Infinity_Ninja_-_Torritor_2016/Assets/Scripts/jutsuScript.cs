/*
 * Turns keyboard hand-seal input into jutsu casts for the main character. LateUpdate reads one
 * seal key per frame, plays the seal animation and hands the seal to ComboKeyPressed.
 * ComboKeyPressed appends it to the shared combo list, shows its icon in sealsQueue and asks
 * IsJutsu for an exact match among the jutsuList entries of the character's ninja type. A match
 * arms currentJutsu and performJutsu and restarts the StartJutsuTimer coroutine, and while that
 * timer runs a right click without the left button spawns the jutsu through jutsuSpawner. Awake
 * must run first to attach the prefabs and build jutsuList, and Start must find the charInfoScript
 * before LateUpdate reads cis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class jutsuScript : MonoBehaviour
{
    /// <summary>
    /// Its children are the seal icon slots, filled in comboIndex order. ComboKeyPressed calls
    /// GetChild(comboIndex) for indexes 0 to 5, so this object needs at least maxComboCount
    /// children.
    /// </summary>
    public GameObject sealsQueue;
    public GameObject jutsuNamePanel;
    /// <summary>
    /// Its fillAmount shows the remaining share of the cooldown, falling from 1 toward 0.
    /// StartJutsuTimer drives it.
    /// </summary>
    public UISprite tagTrans;
    /// <summary>
    /// Shows the name of the last matched jutsu while jutsuNamePanel is visible.
    /// </summary>
    public UILabel jutsuLabel;

    /// <summary>
    /// Category stored on each Jutsu. This file only assigns it; the casting logic here never
    /// branches on it.
    /// </summary>
    public enum AttackType
    {
        OFFENSIVE,
        DEFENSIVE,
        BOTH,
        HEAL
    }

    /// <summary>
    /// Order matters. LateUpdate sends each seal's ordinal to the animator's index parameter as a
    /// string, for example "4.0" for DRAGON. The trailing comments give the key that produces each
    /// seal.
    /// </summary>
    public enum SEAL
    {
        RAT,        //q
        OX,         //w
        TIGER,      //e
        RABBIT,     //r
        DRAGON,     //a
        SNAKE,      //s
        HORSE,      //d
        RAM,        //f
        MONKEY,     //z
        BIRD,       //x
        DOG,        //c
        BOAR        //v
    }


    /// <summary>
    /// Data record for one technique. IsJutsu matches on ninjaType and handSeals, LateUpdate reads
    /// damageType, and jutsuSpawner receives the whole record.
    /// </summary>
    public class Jutsu
    {
        public string jutsuName;
        /// <summary>
        /// Integer value of a charSelectScript.NinjaType. IsJutsu offers this jutsu only when it
        /// equals the character's ninjaType.
        /// </summary>
        public int ninjaType;
        /// <summary>
        /// Ninja types stored as ints, like ninjaType. Neither this list nor strongTo is read in
        /// this file.
        /// </summary>
        public List<int> weakTo;
        public List<int> strongTo;
        public string level;
        public AttackType attackType;
        public string range;
        /// <summary>
        /// The exact ordered sequence the player must enter. IsJutsu requires both the same length
        /// and the same order.
        /// </summary>
        public List<SEAL> handSeals;
        /// <summary>
        /// Only "PerSecond" is tested. Such a jutsu is disarmed after one spawn, while any other
        /// value lets it be spawned again until the timer ends.
        /// </summary>
        public string damageType;           //PerSecond / AtOnce
        public float damage;
        public float chakraConsumption;
        public string description = string.Empty;
        /// <summary>
        /// Null until Awake copies in the inspector-assigned prefab.
        /// </summary>
        public GameObject prefab;

        /// <summary>
        /// The lists are stored by reference, so the jutsu keeps the very list objects passed in.
        /// </summary>
        public Jutsu(string _jutsuName, string _description, int _ninjaType, List<int> _weakTo, List<int> _strongTo, string _level, AttackType _attackType, string _range, List<SEAL> _handSeals, string _damageType, float _damage, float _chakraConsumption, GameObject _prefab = null)
        {
            this.jutsuName = _jutsuName;
            this.description = _description;
            this.ninjaType = _ninjaType;
            this.weakTo = _weakTo;
            this.strongTo = _strongTo;
            this.level = _level;
            this.attackType = _attackType;
            this.range = _range;
            this.handSeals = _handSeals;
            this.damageType = _damageType;
            this.damage = _damage;
            this.chakraConsumption = _chakraConsumption;
            this.prefab = _prefab;
        }
    }


    #region jutsu jutsu list
    /// <summary>
    /// Seals entered since the last reset. It is cleared on a match, when six seals are reached, or
    /// when the timer ends.
    /// </summary>
    List<SEAL> combo;
    /// <summary>
    /// Holds the number of seals in the current sequence and the next icon slot to fill. It runs
    /// from 0 to 6, and LateUpdate resets it to 0 once it reaches maxComboCount.
    /// </summary>
    int comboIndex;
    charInfoScript cis;

    /// <summary>
    /// Built in Awake. Its order decides which jutsu IsJutsu returns first.
    /// </summary>
    public List<Jutsu> jutsuList;

    /// <summary>
    /// Inspector-assigned prefabs. Awake copies each into its matching Jutsu, because a field
    /// initializer cannot read another instance field.
    /// </summary>
    public GameObject flameThrowerPrefab;
    public GameObject fireballPrefab;
    public GameObject firewallPrefab;
    public GameObject lightningBladePrefab;
    public GameObject lightningBoltPrefab;
    public GameObject lightningWallPrefab;
    public GameObject windStreamPrefab;
    public GameObject windballPrefab;
    public GameObject windwallPrefab;
    public GameObject mudshotPrefab;
    public GameObject mudballPrefab;
    public GameObject earthWallPrefab;
    public GameObject waterStreamPrefab;
    public GameObject waterBallPrefab;
    public GameObject waterWallPrefab;
    public GameObject healingPrafab;
    public GameObject selfHealingPrefab;
    public GameObject lifeLeechPrafab;

    /// <summary>
    /// The matched jutsu that a right click will spawn. It becomes null after a PerSecond spawn or
    /// when a later seal yields no match.
    /// </summary>
    Jutsu currentJutsu;
    /// <summary>
    /// True while StartJutsuTimer runs after a match. A right click spawns only while it is true.
    /// </summary>
    bool performJutsu;

    /// <summary>
    /// Arguments follow the constructor order: name, description, ninja type, weakTo, strongTo,
    /// level, attack type, range, seals, damage type, damage, chakra cost. The prefab is left null
    /// here and set in Awake.
    /// </summary>
    public Jutsu flameThrower= new Jutsu("Flamethrower Jutsu",
                                  string.Empty, 
                                  (int)charSelectScript.NinjaType.FIRE, 
                                  new List<int>{(int)charSelectScript.NinjaType.WATER}, 
                                  new List<int>{(int)charSelectScript.NinjaType.WIND}, 
                                  "D", 
                                  AttackType.OFFENSIVE, 
                                  "Medium", 
                                  new List<SEAL>{ SEAL.HORSE , SEAL.MONKEY , SEAL.TIGER }, 
                                  "PerSecond", 
                                  2f, 
                                  2f);

    /// <summary>
    /// A Fire character casts this by pressing S, A, R, E in turn, which gives SNAKE, DRAGON,
    /// RABBIT, TIGER per the key comments on SEAL.
    /// </summary>
    public Jutsu fireball= new Jutsu("Fireball Jutsu",
                              string.Empty, 
                              (int)charSelectScript.NinjaType.FIRE, 
                              new List<int>{(int)charSelectScript.NinjaType.WATER}, 
                              new List<int>{(int)charSelectScript.NinjaType.WIND}, 
                              "C", 
                              AttackType.OFFENSIVE, 
                              "Long", 
                              new List<SEAL>{ SEAL.SNAKE , SEAL.DRAGON , SEAL.RABBIT , SEAL.TIGER }, 
                              "AtOnce",
                              20f,
                              20f);

    public Jutsu firewall = new Jutsu("Fire Wall Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.FIRE, 
                               new List<int>{(int)charSelectScript.NinjaType.WATER}, 
                               new List<int>{(int)charSelectScript.NinjaType.WIND}, 
                               "C", 
                               AttackType.DEFENSIVE, 
                               "Short", 
                               new List<SEAL>{ SEAL.OX , SEAL.DOG , SEAL.DRAGON , SEAL.TIGER }, 
                               "AtOnce",
                               10f,
                               10f);

    public Jutsu windStream = new Jutsu("Wind Stream Jutsu",
                                 string.Empty, 
                                 (int)charSelectScript.NinjaType.WIND, 
                                 new List<int>{(int)charSelectScript.NinjaType.FIRE}, 
                                 new List<int>{(int)charSelectScript.NinjaType.LIGHTNING}, 
                                 "D", 
                                 AttackType.OFFENSIVE, 
                                 "Medium", 
                                 new List<SEAL>{ SEAL.RAT , SEAL.RABBIT , SEAL.DOG }, 
                                 "PerSecond",
                                 2f,
                                 2f);

    public Jutsu windball = new Jutsu("Windball Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.WIND, 
                               new List<int>{(int)charSelectScript.NinjaType.FIRE}, 
                               new List<int>{(int)charSelectScript.NinjaType.LIGHTNING}, 
                               "C", 
                               AttackType.OFFENSIVE, 
                               "Long", 
                               new List<SEAL>{ SEAL.RABBIT , SEAL.RAT , SEAL.TIGER , SEAL.DOG }, 
                               "AtOnce",
                               20f,
                               20f);

    public Jutsu windwall = new Jutsu("Wind Wall Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.WIND, 
                               new List<int>{(int)charSelectScript.NinjaType.FIRE}, 
                               new List<int>{(int)charSelectScript.NinjaType.LIGHTNING}, 
                               "C", 
                               AttackType.DEFENSIVE, 
                               "Short", 
                               new List<SEAL>{ SEAL.MONKEY , SEAL.BIRD , SEAL.BOAR , SEAL.DOG }, 
                               "AtOnce",
                               10f,
                               10f);

    public Jutsu lightningBlade= new Jutsu("Lightning Blade Jutsu",
                                    string.Empty, 
                                    (int)charSelectScript.NinjaType.LIGHTNING, 
                                    new List<int>{(int)charSelectScript.NinjaType.WIND}, 
                                    new List<int>{(int)charSelectScript.NinjaType.EARTH,(int)charSelectScript.NinjaType.WATER}, 
                                    "D", 
                                    AttackType.OFFENSIVE, 
                                    "Medium",
                                    new List<SEAL>{ SEAL.OX , SEAL.RABBIT , SEAL.RAT }, 
                                    "PerSecond",
                                    2f,
                                    2f);

    public Jutsu lightningBolt= new Jutsu("Lightning Bolt Jutsu",
                                   string.Empty, 
                                   (int)charSelectScript.NinjaType.LIGHTNING, 
                                   new List<int>{(int)charSelectScript.NinjaType.WIND}, 
                                   new List<int>{(int)charSelectScript.NinjaType.EARTH,(int)charSelectScript.NinjaType.WATER}, 
                                   "C", 
                                   AttackType.OFFENSIVE, 
                                   "Long", 
                                   new List<SEAL>{ SEAL.BIRD , SEAL.SNAKE , SEAL.MONKEY , SEAL.RAT }, 
                                   "AtOnce",
                                   20f,
                                   20f);

    public Jutsu lightningWall= new Jutsu("Lightning Wall Jutsu",
                                   string.Empty, 
                                   (int)charSelectScript.NinjaType.LIGHTNING, 
                                   new List<int>{(int)charSelectScript.NinjaType.WIND}, 
                                   new List<int>{(int)charSelectScript.NinjaType.EARTH,(int)charSelectScript.NinjaType.WATER}, 
                                   "C", 
                                   AttackType.DEFENSIVE, 
                                   "Short", 
                                   new List<SEAL>{ SEAL.MONKEY , SEAL.DRAGON , SEAL.DOG , SEAL.RAT }, 
                                   "AtOnce",
                                   10f,
                                   10f);

    public Jutsu mudshot= new Jutsu("Mudshot Jutsu",
                             string.Empty, 
                             (int)charSelectScript.NinjaType.EARTH, 
                             new List<int>{(int)charSelectScript.NinjaType.LIGHTNING}, 
                             new List<int>{(int)charSelectScript.NinjaType.WATER}, 
                             "D", 
                             AttackType.OFFENSIVE, 
                             "Medium", 
                             new List<SEAL>{ SEAL.MONKEY , SEAL.RAM , SEAL.SNAKE }, 
                             "PerSecond",
                             2f,
                             2f);

    public Jutsu mudball= new Jutsu("Mudball Jutsu",
                             string.Empty, 
                             (int)charSelectScript.NinjaType.EARTH, 
                             new List<int>{(int)charSelectScript.NinjaType.LIGHTNING}, 
                             new List<int>{(int)charSelectScript.NinjaType.WATER}, 
                             "C", 
                             AttackType.OFFENSIVE, 
                             "Long", 
                             new List<SEAL>{ SEAL.BIRD , SEAL.BOAR , SEAL.HORSE , SEAL.SNAKE }, 
                             "AtOnce",
                             20f,
                             20f);

    public Jutsu earthWall= new Jutsu("Earth Wall Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.EARTH, 
                               new List<int>{(int)charSelectScript.NinjaType.LIGHTNING}, 
                               new List<int>{(int)charSelectScript.NinjaType.WATER}, 
                               "C", 
                               AttackType.DEFENSIVE, 
                               "Short", 
                               new List<SEAL>{ SEAL.TIGER , SEAL.BOAR , SEAL.DOG , SEAL.SNAKE }, 
                               "AtOnce",
                               10f,
                               10f);

    public Jutsu waterStream= new Jutsu("Water Stream Jutsu",
                                 string.Empty, 
                                 (int)charSelectScript.NinjaType.WATER, 
                                 new List<int>{(int)charSelectScript.NinjaType.EARTH}, 
                                 new List<int>{(int)charSelectScript.NinjaType.FIRE}, 
                                 "D", 
                                 AttackType.OFFENSIVE, 
                                 "Medium", 
                                 new List<SEAL>{ SEAL.DRAGON , SEAL.TIGER , SEAL.BIRD }, 
                                 "PerSecond", 
                                 2f,
                                 2f);

    public Jutsu waterBall= new Jutsu("Water Ball Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.WATER, 
                               new List<int>{(int)charSelectScript.NinjaType.EARTH}, 
                               new List<int>{(int)charSelectScript.NinjaType.FIRE}, 
                               "C", 
                               AttackType.OFFENSIVE, 
                               "Long", 
                               new List<SEAL>{ SEAL.RABBIT , SEAL.HORSE , SEAL.BOAR , SEAL.BIRD }, 
                               "AtOnce",
                               20f,
                               20f);

    public Jutsu waterWall= new Jutsu("Water Wall Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.WATER, 
                               new List<int>{(int)charSelectScript.NinjaType.EARTH}, 
                               new List<int>{(int)charSelectScript.NinjaType.FIRE}, 
                               "C", 
                               AttackType.DEFENSIVE, 
                               "Short", 
                               new List<SEAL>{ SEAL.DRAGON , SEAL.RAM , SEAL.TIGER , SEAL.BIRD }, 
                               "AtOnce",
                               10f,
                               10f);

    /// <summary>
    /// Healing, selfHealing and lifeLeech carry NinjaType.NONE. IsJutsu therefore offers them only
    /// to a character whose ninjaType equals that value.
    /// </summary>
    public Jutsu healing= new Jutsu("Healing Jutsu",
                             string.Empty, 
                             (int)charSelectScript.NinjaType.NONE, 
                             new List<int>{}, 
                             new List<int>{}, 
                             "C", 
                             AttackType.HEAL, 
                             "Medium", 
                             new List<SEAL>{ SEAL.DRAGON , SEAL.TIGER , SEAL.MONKEY , SEAL.BIRD }, 
                             "PerSecond",
                             2f,
                             2f);

    public Jutsu selfHealing= new Jutsu("Self Healing Jutsu",
                                 string.Empty, 
                                 (int)charSelectScript.NinjaType.NONE, 
                                 new List<int>{}, 
                                 new List<int>{}, 
                                 "D", 
                                 AttackType.HEAL, 
                                 "Short", 
                                 new List<SEAL>{ SEAL.RABBIT , SEAL.DOG , SEAL.BIRD }, 
                                 "PerSecond",
                                 5f,
                                 2f);

    /// <summary>
    /// At five seals this is the longest sequence, still within maxComboCount of 6.
    /// </summary>
    public Jutsu lifeLeech= new Jutsu("Life Leech Jutsu",
                               string.Empty, 
                               (int)charSelectScript.NinjaType.NONE, 
                               new List<int>{}, 
                               new List<int>{
                                (int)charSelectScript.NinjaType.FIRE,
                                (int)charSelectScript.NinjaType.WIND,
                                (int)charSelectScript.NinjaType.LIGHTNING,
                                (int)charSelectScript.NinjaType.EARTH,
                                (int)charSelectScript.NinjaType.WATER,
                            }, 
                               "B", 
                               AttackType.OFFENSIVE, 
                               "Medium", 
                               new List<SEAL>{ SEAL.RAT , SEAL.BOAR , SEAL.MONKEY , SEAL.DRAGON , SEAL.BIRD }, 
                               "PerSecond",
                               5f,
                               2f);
    #endregion

    /// <summary>
    /// When false, LateUpdate ignores all seal keys and right clicks, but a running StartJutsuTimer
    /// still continues to its end.
    /// </summary>
    public bool canMakeCombo= true;
    /// <summary>
    /// Sequence length at which an unmatched combo is discarded. For example, a Fire character who
    /// presses C, then D, Z, E holds [DOG, HORSE, MONKEY, TIGER], which matches nothing. That
    /// player must enter two more seals before LateUpdate clears the combo.
    /// </summary>
    int maxComboCount= 6;

    /// <summary>
    /// Runs before Start, so jutsuList and the prefab links exist before any input is read.
    /// </summary>
    void Awake()
    {

        combo= new List<SEAL>();
        flameThrower.prefab = flameThrowerPrefab;
        fireball.prefab= fireballPrefab;
        firewall.prefab= firewallPrefab;
        lightningBlade.prefab= lightningBladePrefab;
        lightningBolt.prefab= lightningBoltPrefab;
        lightningWall.prefab= lightningWallPrefab;
        windStream.prefab= windStreamPrefab;
        windball.prefab= windballPrefab;
        windwall.prefab= windwallPrefab;
        mudshot.prefab= mudshotPrefab;
        mudball.prefab= mudballPrefab;
        earthWall.prefab= earthWallPrefab;
        waterStream.prefab= waterStreamPrefab;
        waterBall.prefab= waterBallPrefab;
        waterWall.prefab= waterWallPrefab;
        healing.prefab= healingPrafab;
        selfHealing.prefab= selfHealingPrefab;
        lifeLeech.prefab= lifeLeechPrafab;

        // Added in groups by element. IsJutsu returns the first matching entry in this order.
        jutsuList= new List<Jutsu>();
        jutsuList.Add(flameThrower);
        jutsuList.Add(fireball);
        jutsuList.Add(firewall);

        jutsuList.Add(windStream);
        jutsuList.Add(windball);
        jutsuList.Add(windwall);

        jutsuList.Add(lightningBlade);
        jutsuList.Add(lightningBolt);
        jutsuList.Add(lightningWall);

        jutsuList.Add(mudshot);
        jutsuList.Add(mudball);
        jutsuList.Add(earthWall);

        jutsuList.Add(waterStream);
        jutsuList.Add(waterBall);
        jutsuList.Add(waterWall);

        jutsuList.Add(healing);
        jutsuList.Add(selfHealing);
        jutsuList.Add(lifeLeech);

    }

    // Use this for initialization
    void Start()
    {
        // Every other method reads cis, so the object named "Character Info" must exist with a
        // charInfoScript before the first LateUpdate.
        cis= GameObject.Find("Character Info").GetComponent<charInfoScript>();
       
    }

    /// <summary>
    /// Handles at most one right-click spawn and one seal key per frame. Because of the else-if
    /// chain, if several seal keys go down in the same frame only the first in Q, W, E, R, A, S, D,
    /// F, Z, X, C, V order counts.
    /// </summary>
    void LateUpdate()
    {
        // Once charInfoScript reports gameOver, all input handling here stops.
        if (!canMakeCombo || cis.gameOver)
            return;
        
        // A right click spawns only with the left button up, while performJutsu is true and a
        // jutsu is armed.
        if (Input.GetMouseButtonDown(1) && !Input.GetMouseButton(0) && performJutsu && currentJutsu != null)
        {
            cis.mainCharacter.GetComponent<jutsuSpawner>().SpawnJutsu(currentJutsu);

            // A PerSecond jutsu is disarmed after one spawn. An AtOnce one stays armed, so each
            // further right click spawns it again until the timer ends.
            if (currentJutsu.damageType.Equals("PerSecond"))
                currentJutsu = null;
        }

        // After six unmatched seals the sequence is dropped: icons are hidden, the animator's
        // layer 1 weight goes to 0 and combo is cleared. The return means no seal key is read in
        // this frame.
        if (comboIndex == maxComboCount)
        {
            comboIndex = 0;
            for (int i = 0; i < sealsQueue.transform.childCount; i++)
            {
                sealsQueue.transform.GetChild(i).gameObject.SetActive(false);
            }
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 0f);
            combo.Clear();
           return; 
        }

        // Each branch raises layer 1 to full weight, sets the float parameter index to the seal's
        // ordinal and plays OpenHand on layer 1. It then records the seal, passing the sprite name
        // shown in its icon slot.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "0.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.RAT, "Rat");
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "1.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.OX, "Ox");
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "2.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.TIGER, "Tiger");
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "3.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.RABBIT, "Rabbit");
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "4.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.DRAGON, "Dragon");
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "5.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.SNAKE, "Snake");
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "6.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.HORSE, "Horse");
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "7.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.RAM, "Ram");
        }
        else if (Input.GetKeyDown(KeyCode.Z))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "8.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.MONKEY, "Monkey");
        }
        else if (Input.GetKeyDown(KeyCode.X))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "9.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.BIRD, "Bird");
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "10.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.DOG, "Dog");
        }
        else if (Input.GetKeyDown(KeyCode.V))
        {
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 1f);
            cis.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("index", "11.0", "float", -1f);
            cis.mainCharacter.GetComponent<networkAnimator>().PlayFromState("OpenHand", 1);
            ComboKeyPressed(SEAL.BOAR, "Boar");
        }
    }

    /// <summary>
    /// Appends a seal and checks for a match after every press, so a jutsu fires as soon as the
    /// seals entered so far equal its full sequence. The sequence is not a sliding window: a wrong
    /// first seal spoils everything after it until a reset.
    /// </summary>
    void ComboKeyPressed(SEAL s, string spriteName)
    {
        // Counts every seal pressed, including those that never lead to a match.
        cis.nOfHandSealsPerformed++;
        // Starting a new sequence hides icons left from the previous one. After a match those
        // icons stay on screen until this point or until the timer ends.
        if (comboIndex == 0)
        {
            for (int i = 0; i < sealsQueue.transform.childCount; i++)
            {
                sealsQueue.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        combo.Add(s);

        // comboIndex is at most 5 here, because LateUpdate resets it at 6 before reading keys.
        sealsQueue.transform.GetChild(comboIndex).gameObject.SetActive(true);
        sealsQueue.transform.GetChild(comboIndex).GetComponent<UISprite>().spriteName = spriteName;


        // Termination happens whenever the match result differs from currentJutsu. A new match
        // replaces the active jutsu, and a non-matching seal after an armed match cancels it. If a
        // PerSecond spawn already set currentJutsu to null, a non-matching seal compares null with
        // null and leaves the spawned jutsu running.
        Jutsu jt = IsJutsu(combo);
        if (jt != currentJutsu)
        {
            cis.mainCharacter.GetComponent<jutsuSpawner>().TerminateCurrentJutsu();
        }
        currentJutsu = jt;
        comboIndex++;


        // On a match, combo and comboIndex reset so the next seal starts a fresh sequence, while
        // the icons stay visible until that seal.
        if (currentJutsu != null)
        {
            jutsuNamePanel.SetActive(true);
            jutsuLabel.text = currentJutsu.jutsuName;
            performJutsu = true;
            cis.nOfJutsuPerformed++;
            // Stopping by name first ends any earlier timer. Every match therefore restarts the
            // cooldown from full, instead of running two timers that would both write performJutsu
            // and the fill.
            StopCoroutine("StartJutsuTimer");
            StartCoroutine("StartJutsuTimer");
            combo.Clear();
            comboIndex = 0;
        }
    }

    /// <summary>
    /// Returns the first jutsu in jutsuList of the character's ninja type whose seal list equals
    /// seals element by element, or null. An empty seals list matches nothing, since every jutsu
    /// has at least three seals.
    /// </summary>
    public Jutsu IsJutsu(List<SEAL> seals)
    {
        foreach (Jutsu j in jutsuList)
        {
            if (j.handSeals.Count == seals.Count && cis.ninjaType == j.ninjaType)
            {
                bool flag = true;
                // The loop keeps comparing after a mismatch; only the final flag matters, so the
                // result is the same as stopping early.
                for (int i = 0; i < seals.Count; i++)
                {
                    if (seals[i] != j.handSeals[i])
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    return j;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Counts cis.cooldown seconds down frame by frame. With a cooldown of 2 at 60 frames per
    /// second, the fill falls by about 0.008 per frame over roughly 120 frames. A cooldown of 0 or
    /// below skips the loop and resets at once, so the division never sees a zero delay.
    /// </summary>
    IEnumerator StartJutsuTimer()
    {
        float delay = cis.cooldown;
        float timer = delay;

        while (timer > 0f)
        {
            // The fill is set before the decrement, so the first frame shows a full bar.
            tagTrans.fillAmount = timer / delay;
            timer -= Time.deltaTime;
            // The clamp stops timer at 0 instead of going negative, which ends the loop on that
            // frame.
            timer = Mathf.Clamp(timer, 0, delay);
            // Re-set every frame, so performJutsu stays true for the whole countdown.
            performJutsu = true;
            yield return null;
        }
        // When the timer ends, casting is disarmed and any seals entered during the cooldown are
        // wiped. The active spawned jutsu is then ended. currentJutsu is left as is: performJutsu
        // being false blocks its spawn, and the next seal press compares against it.
        performJutsu = false;
        jutsuNamePanel.SetActive(false);
        comboIndex = 0;
        for (int i = 0; i < sealsQueue.transform.childCount; i++)
        {
            sealsQueue.transform.GetChild(i).gameObject.SetActive(false);
        }
        cis.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 0f);
        combo.Clear();
        cis.mainCharacter.GetComponent<jutsuSpawner>().TerminateCurrentJutsu();
    }
}
