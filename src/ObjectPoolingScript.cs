/*
 * Keeps inactive copies of game prefabs, grouped by ObjectPoolType, so they can be reused instead
 * of being instantiated each time one is needed. Awake settles a single instance and fills the
 * pools through CreatePoolDictionary. GetObjectFromPool then hands out an object that is not
 * active in the hierarchy, and creates and pools a new copy when none is free. Being inactive is
 * the only mark of a free object, so callers take an object by activating it and give it back by
 * deactivating it. ResetAll deactivates every pooled object and drops destroyed entries from the
 * lists.
 */
using Assets.Scripts.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectPoolingScript : MonoBehaviour
{
    /// <summary>
    /// If this is read before Awake has run, it searches the scene and caches what it finds. It
    /// returns null when the scene has no such component.
    /// </summary>
    public static ObjectPoolingScript Instance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<ObjectPoolingScript>());
        }
    }

    private ObjectPoolingScript() { }

    /// <summary>
    /// Awake or the first Instance lookup sets this. Any other instance that runs Awake afterwards
    /// destroys itself.
    /// </summary>
    private static ObjectPoolingScript _instance;

    /// <summary>
    /// Number of bullet copies CreatePoolDictionary builds up front. The pool still grows past this
    /// when every copy is active.
    /// </summary>
    public int BulletAmount = 100;

    public int CoinAmount = 50;

    /// <summary>
    /// Number of arrow copies built up front.
    /// </summary>
    public int ArrowAmount = 2;

    /// <summary>
    /// Number of copies per environment prefab, not per difficulty. Three easy prefabs with the
    /// default 3 give 9 easy objects.
    /// </summary>
    public int EnvironmentAmount = 3;

    /// <summary>
    /// The magnet, double coin and invincible pools each start with this many copies.
    /// </summary>
    public int PowerUpAmount = 2;

    public GameObject Bullet;

    public GameObject Arrow;

    public GameObject Chest;
    public GameObject Magnet;
    public GameObject DoubleCoin;
    public GameObject Impact;
    public GameObject Invinsible;
    public GameObject BirdFlock;



    /// <summary>
    /// Each prefab gets two copies at build time, and copies added later pick a prefab at random.
    /// </summary>
    public List<GameObject> FrontTrees;

    public List<GameObject> EasyEnvironments;

    public List<GameObject> MediumEnvironments;

    public List<GameObject> HardEnvironments;

    /// <summary>
    /// When this list is not empty it overrides all three difficulty lists. The easy, medium and
    /// hard keys then map to one shared pool built from these prefabs.
    /// </summary>
    public List<GameObject> TestEnvironments;

    /// <summary>
    /// The first instance claims the static slot. A later one destroys its own GameObject and
    /// returns before building pools, so the duplicate creates no copies.
    /// </summary>
    public void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }


        CreatePoolDictionary();
    }

    public GameObject Coin;

    /// <summary>
    /// Holds every copy of each type, active or inactive. In test-environment mode, three keys
    /// point to the same list.
    /// </summary>
    private Dictionary<ObjectPoolType, List<GameObject>> _poolObjectDictionary;

    /// <summary>
    /// Returns an object of the given type that is not active in the hierarchy, with any
    /// SpriteRenderer color reset. The caller must activate it, or the next call can hand out the
    /// same object again.
    /// </summary>
    public GameObject GetObjectFromPool(ObjectPoolType type)
    {
        #region DICTONARY OBJECTLARINYADA LISTE OBJECTLARINDEN AL VEYA 0 SA YENI LISTE OLUSTUR
        try
        {
            #region BAZI HATALARDAN OTURU YENİ LİSTE OLUŞTUR BOZULURSA
            // Any missing key or empty list rebuilds every pool from scratch. Earlier copies are
            // not destroyed here and are no longer tracked. Destroyed entries are dropped.
            if (_poolObjectDictionary == null)
            {
                CreatePoolDictionary();
            }
            else if (!_poolObjectDictionary.ContainsKey(type))
            {
                CreatePoolDictionary();
            }
            else if (_poolObjectDictionary[type].Count == 0)
            {
                CreatePoolDictionary();
            }
            else if (_poolObjectDictionary[type].Any(c => c == null))
            {
                _poolObjectDictionary[type].RemoveAll(c => c == null);
            }
            #endregion
        }
        catch (Exception ex)
        {
            // Exceptions from these checks or from a rebuild are only logged. The lookup below
            // still runs against whatever dictionary exists at that point.
            Debug.LogError(ex.Message);
        }

        // Only the thirteen types that CreatePoolDictionary registers are present here. Requesting
        // any other type makes this indexer throw KeyNotFoundException.
        List<GameObject> objectList = _poolObjectDictionary[type];

        #endregion

        #region OBJE TIPI BACKGROUND ISE COK SAYIDA OBJE TUTACAGIMIZ ICIN, DUZGUN BIR SISTEM BULUNMADI

        // Environments are chosen at random among the free copies rather than taking the first
        // one, so repeated calls do not always return the same layout.
        if (type == ObjectPoolType.ENVIRONMENT_EASY ||
            type == ObjectPoolType.ENVIRONMENT_MEDIUM ||
            type == ObjectPoolType.ENVIRONMENT_HARD)
        {
            var freeEnvironments = objectList.Where(e => !e.activeInHierarchy).ToList();

            if (!freeEnvironments.Any())
            {
                var environment = default(GameObject);

                // Test prefabs take precedence over the requested difficulty, which matches how
                // CreatePoolDictionary fills the pools. In test mode the new copy lands in the
                // list shared by all three keys.
                if (TestEnvironments.Count > 0)
                {
                    environment = Instantiate(TestEnvironments[UnityEngine.Random.Range(0, TestEnvironments.Count)]);
                }

                else if (type == ObjectPoolType.ENVIRONMENT_EASY)
                {
                    environment = Instantiate(EasyEnvironments[UnityEngine.Random.Range(0, EasyEnvironments.Count)]);
                }

                else if (type == ObjectPoolType.ENVIRONMENT_MEDIUM)
                {
                    environment = Instantiate(MediumEnvironments[UnityEngine.Random.Range(0, MediumEnvironments.Count)]);
                }

                else if (type == ObjectPoolType.ENVIRONMENT_HARD)
                {
                    environment = Instantiate(HardEnvironments[UnityEngine.Random.Range(0, HardEnvironments.Count)]);
                }

                // The copy is deactivated so it counts as free. It is also added to the local free
                // list, so the random pick below always has at least one candidate.
                environment.SetActive(false);
                _poolObjectDictionary[type].Add(environment);
                freeEnvironments.Add(environment);
            }
            var freeEnvironment = freeEnvironments[UnityEngine.Random.Range(0, freeEnvironments.Count)];

            var freeEnvironmentRenderer = freeEnvironment.GetComponent<SpriteRenderer>();

            if (freeEnvironmentRenderer != null)
            {
                // Sets full opacity with no tint, undoing any color change left on a reused
                // sprite.
                freeEnvironmentRenderer.color = new Color(1, 1, 1, 1);
            }
            return freeEnvironment;
        }
        #endregion

        // Other types reuse the first free copy in list order.
        var freeObject = objectList.FirstOrDefault(b => !b.activeInHierarchy);

        #region OBJE DEGILSE OLUSTUR
        //DEGILSE OLUSTUR
        if (freeObject == null)
        {
            var obj = default(GameObject);

            switch (type)
            {
                case ObjectPoolType.ARROW:
                    obj = Instantiate(Arrow);
                    break;
                case ObjectPoolType.BULLET:
                    obj = Instantiate(Bullet);
                    break;
                case ObjectPoolType.DOUBLE_COIN:
                    obj = Instantiate(DoubleCoin);
                    break;
                case ObjectPoolType.INVINSIBLE:
                    obj = Instantiate(Invinsible);
                    break;
                case ObjectPoolType.FRONT_TREE:
                    // Each new tree copy comes from a randomly chosen prefab, so a grown tree pool
                    // can hold uneven numbers per prefab.
                    obj = Instantiate(FrontTrees[UnityEngine.Random.Range(0, FrontTrees.Count)]);
                    break;
                case ObjectPoolType.MAGNET:
                    obj = Instantiate(Magnet);
                    break;
                case ObjectPoolType.COIN:
                    obj = Instantiate(Coin);
                    break;
                case ObjectPoolType.BIRD_FLOCK:
                    obj = Instantiate(BirdFlock);
                    break;
                case ObjectPoolType.IMPACT:
                    obj = Instantiate(Impact);
                    break;
                case ObjectPoolType.CHEST:
                    obj = Instantiate(Chest);
                    break;
            }
            // This follows the same steps as for environments: the copy is made inactive, stored
            // in its pool, then returned.
            obj.SetActive(false);
            _poolObjectDictionary[type].Add(obj);
            freeObject = obj;
        }
        #endregion

        var freeObjectRenderer = freeObject.GetComponent<SpriteRenderer>();
        if (freeObjectRenderer != null)
        {
            freeObjectRenderer.color = new Color(1, 1, 1, 1);
        }
        return freeObject;

    }

    /// <summary>
    /// Replaces the whole dictionary with newly built lists, and every copy is instantiated
    /// inactive. Some counts are fixed: 4 chests, 8 impacts, 3 bird flocks and 2 per front-tree
    /// prefab. The rest follow the public amount fields, for example 100 bullets and 50 coins with
    /// the defaults.
    /// </summary>
    private void CreatePoolDictionary()
    {
        _poolObjectDictionary = new Dictionary<ObjectPoolType, List<GameObject>>();

        #region
        var chestPool = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            var obj = Instantiate(Chest);
            obj.SetActive(false);
            chestPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.CHEST, chestPool);
        #endregion
        #region
        var bulletPool = new List<GameObject>();
        for (int i = 0; i < BulletAmount; i++)
        {
            var obj = Instantiate(Bullet);
            obj.SetActive(false);
            bulletPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.BULLET, bulletPool);
        #endregion
        #region
        var impactPool = new List<GameObject>();
        for (int j = 0; j < 8; j++)
        {
            var obj = Instantiate(Impact);
            obj.SetActive(false);
            impactPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.IMPACT, impactPool);
        #endregion

        #region
        var coinPool = new List<GameObject>();
        for (int j = 0; j < CoinAmount; j++)
        {
            var obj = Instantiate(Coin);
            obj.SetActive(false);
            coinPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.COIN, coinPool);
        #endregion

        #region
        var birdFlockPool = new List<GameObject>();
        for (int j = 0; j < 3; j++)
        {
            var obj = Instantiate(BirdFlock);
            obj.SetActive(false);
            birdFlockPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.BIRD_FLOCK, birdFlockPool);
        #endregion

        #region
        // When test prefabs exist, one list with EnvironmentAmount copies of each test prefab is
        // registered under all three difficulty keys. For example, 2 test prefabs with the default
        // 3 give a single 6-object pool shared by easy, medium and hard.
        if (TestEnvironments.Count > 0)
        {
            var backgroundPool = new List<GameObject>();
            foreach (var p in TestEnvironments)
            {
                for (int i = 0; i < EnvironmentAmount; i++)
                {
                    var obj = Instantiate(p);
                    obj.SetActive(false);
                    backgroundPool.Add(obj);
                }
            }
            _poolObjectDictionary.Add(ObjectPoolType.ENVIRONMENT_EASY, backgroundPool);
            _poolObjectDictionary.Add(ObjectPoolType.ENVIRONMENT_MEDIUM, backgroundPool);
            _poolObjectDictionary.Add(ObjectPoolType.ENVIRONMENT_HARD, backgroundPool);
        }
        else
        {
            // Otherwise each difficulty gets its own list, built the same way from its own prefab
            // list.
            var enviromentPool = new List<GameObject>();
            foreach (var p in EasyEnvironments)
            {
                for (int i = 0; i < EnvironmentAmount; i++)
                {
                    var obj = Instantiate(p);
                    obj.SetActive(false);
                    enviromentPool.Add(obj);
                }
            }
            _poolObjectDictionary.Add(ObjectPoolType.ENVIRONMENT_EASY, enviromentPool);

            var MediumEnvPool = new List<GameObject>();
            foreach (var q in MediumEnvironments)
            {
                for (int i = 0; i < EnvironmentAmount; i++)
                {
                    var obj = Instantiate(q);
                    obj.SetActive(false);
                    MediumEnvPool.Add(obj);
                }
            }
            _poolObjectDictionary.Add(ObjectPoolType.ENVIRONMENT_MEDIUM, MediumEnvPool);

            var HardEnvPool = new List<GameObject>();
            foreach (var r in HardEnvironments)
            {
                for (int i = 0; i < EnvironmentAmount; i++)
                {
                    var obj = Instantiate(r);
                    obj.SetActive(false);
                    HardEnvPool.Add(obj);
                }
            }
            _poolObjectDictionary.Add(ObjectPoolType.ENVIRONMENT_HARD, HardEnvPool);
        }
        #endregion




        #region
        var treesPool = new List<GameObject>();
        foreach (var o in FrontTrees)
        {
            for (int i = 0; i < 2; i++)
            {
                var obj = Instantiate(o);
                obj.SetActive(false);
                treesPool.Add(obj);
            }
        }
        _poolObjectDictionary.Add(ObjectPoolType.FRONT_TREE, treesPool);
        #endregion

        #region
        var arrowPool = new List<GameObject>();
        for (int i = 0; i < ArrowAmount; i++)
        {
            var obj = Instantiate(Arrow);
            obj.SetActive(false);
            arrowPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.ARROW, arrowPool);
        #endregion

        #region
        var magnetPool = new List<GameObject>();
        for (int i = 0; i < PowerUpAmount; i++)
        {
            var obj = Instantiate(Magnet);
            obj.SetActive(false);
            magnetPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.MAGNET, magnetPool);
        #endregion

        #region
        var doubleCoinPool = new List<GameObject>();
        for (int i = 0; i < PowerUpAmount; i++)
        {
            var obj = Instantiate(DoubleCoin);
            obj.SetActive(false);
            doubleCoinPool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.DOUBLE_COIN, doubleCoinPool);
        #endregion

        #region
        var invinsiblePool = new List<GameObject>();
        for (int i = 0; i < PowerUpAmount; i++)
        {
            var obj = Instantiate(Invinsible);
            obj.SetActive(false);
            invinsiblePool.Add(obj);
        }
        _poolObjectDictionary.Add(ObjectPoolType.INVINSIBLE, invinsiblePool);
        #endregion


    }

    /// <summary>
    /// Deactivates every surviving pooled object so that all of them become free, and removes
    /// destroyed entries. Destroyed entries are gathered in newPool first and removed in a second
    /// pass, because changing a list while a foreach walks it throws InvalidOperationException.
    /// </summary>
    public void ResetAll()
    {
        Dictionary<ObjectPoolType, List<GameObject>> newPool = new Dictionary<ObjectPoolType, List<GameObject>>();

        foreach (var key in _poolObjectDictionary.Keys)
        {
            foreach (var obj in _poolObjectDictionary[key])
            {
                // Unity's equality operator reports destroyed objects as null, so this catches
                // copies destroyed elsewhere while the list still holds them.
                if (obj == null)
                {
                    if (newPool.ContainsKey(key))
                    {
                        newPool[key].Add(obj);
                    }
                    else
                    {
                        newPool.Add(key, new List<GameObject> { obj });
                    }
                }
                else
                {
                    // The off-on-off sequence leaves the object inactive, and it puts even an
                    // object that was already inactive through one enable and one disable.
                    obj.SetActive(false);
                    obj.SetActive(true);
                    obj.SetActive(false);
                }
                
            }
        }

        foreach (var key in newPool.Keys)
        {
            foreach(var obj in newPool[key])
            {
                _poolObjectDictionary[key].Remove(obj);
            }
        }
    }
}
