/*
 * Builds the climbing level procedurally as the player's height rises. Initialize reads the theme
 * and region data, spawns the first platform, three wall tiles and a ground piece. Each Heartbeat
 * then re-picks the region by height, tops platforms up to 20 and walls up to 3, spawns points of
 * interest and toasts, and re-chains wall positions. Platforms are placed by moving the shared
 * m_globalPlatformInfo cursor with NextX and NextY; GetPlatform then picks a prefab, and
 * AddPlatformAttachment may add a monkey, pickup or gem. Initialize must run before Heartbeat,
 * because it sets the theme index and region data that the spawners read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
 
public class LevelManager : Actor
{
    /// <summary>
    /// Cursor for the next platform, in level coordinates: m_coordX is replaced by NextX and
    /// m_coordY is added to by NextY. Enemies and attachments also read it.
    /// </summary>
    [System.Serializable]
    public class GlobalPlatformInfo
    {        
        public float m_coordX;
        public float m_coordY;
    };
    [HideInInspector]
    public GlobalPlatformInfo m_globalPlatformInfo;
    /// <summary>
    /// Walls in stacking order. Each wall sits at the previous wall's AttachmentOffset, so list
    /// order decides layout.
    /// </summary>
    public List<Wall> m_walls = new List<Wall>();    
    /// <summary>
    /// Live platforms. Heartbeat drops destroyed entries and refills the list to 20, and
    /// ResetPlatform removes entries.
    /// </summary>
    public List<Platform> m_platforms = new List<Platform>();
    [HideInInspector]
    public List<Bonus_Gem> GemsOnScreen = new List<Bonus_Gem>();
   
    [HideInInspector]
    public List<Bonus> BonusesOnScreen = new List<Bonus>();
    /// <summary>
    /// Use count per pickup index. Initialize pads it to the pickup table's length so BonusUsed can
    /// index it directly.
    /// </summary>
    List<int> m_bonusesUsed = new List<int>();

    /// <summary>
    /// Height at the last point-of-interest check. SpawnPointOfInterest only scans again once
    /// height has risen past it.
    /// </summary>
    float m_lastPositionPOI = 0;
    int m_themeIdx;
    
    /// <summary>
    /// Horizontal limit for platform x, set in Initialize from the camera's bottom-left world
    /// point; NextX uses its absolute value.
    /// </summary>
    float m_maxPlatformPositionX;

    //Score
    ObscuredInt m_gemsGained = 0;
    ObscuredInt m_heightGainedInt = 0;

    /// <summary>
    /// Converts cursor Y into height units. For example, coordY 12.34 gives floor(123.4) = 123 in
    /// GetBonus, SpawnMonkey and GetPossibleEnemies.
    /// </summary>
    float m_moveLevelYMultiplier = 10f;
    float m_moveLevelY;
    
    DataHolder_Tile.TileInfo m_tileInfo;
    DataHolder_Region.Region m_regionInfo;
    DataHolder_Region.Region m_regionInfoPrior;
    DataHolder_Region.Region m_regionInfoNext;
    DataHolder_Region.Region m_regionInfoPlatform;

    /// <summary>
    /// Set by UnloadAssets when height passes m_unloadHeight, and consumed on its next call.
    /// </summary>
    [System.NonSerialized] bool m_unloadAssets = false;
    [System.NonSerialized] int m_unloadHeight = 0;

    /// <summary>
    /// Index of the region left behind. GetRegionInfo clamps it to 0, and SpawnWall uses it to pick
    /// end tiles.
    /// </summary>
    int m_regionIndexPrior = -1;
    int m_regionIndex = -1;
    /// <summary>
    /// Height below which platforms and monkeys still follow the prior region, so the walls already
    /// stacked above the player keep matching content.
    /// </summary>
    int m_lastRegionSpawnHeight = 0;   

    bool m_introCameraSet = false;
    /// <summary>
    /// One-shot flags read by SpawnWall: end goes first and sets intro, so a region change yields
    /// an end tile, then a start tile, then middle tiles.
    /// </summary>
    bool m_spawnTileEnd = false;
    bool m_spawnTileIntro = false;
    bool m_joeyUnlocked = false;

    /// <summary>
    /// Heights that spawning must reach before the next pickup or monkey. Each is pushed up by that
    /// entry's height increment after a spawn.
    /// </summary>
    int m_lastPickupHeight = 0;
    int m_lastMonkeySpawn = 0;
    /// <summary>
    /// The first height toast comes at 25000 and then every 5000 after it.
    /// </summary>
    int m_lastPositionToast = 25000;
    int m_lastPositionToastIncrement = 5000;

    /// <summary>
    /// Flipped by every successful GetPlatform call, so picks alternate between weighted selection
    /// and uniform non-breakable selection.
    /// </summary>
    bool m_randomPlatforms = true;
    /// <summary>
    /// True only after a weighted-mode pick. SpawnNewPlatform tries an enemy only then.
    /// </summary>
    bool m_canSpawnEnemy = false;

    /// <summary>
    /// Last cursor position used by SpawnNewPlatform. NextX keeps the new x more than 0.75 away
    /// from its x.
    /// </summary>
    Vector3 m_lastPosition;
    int m_lastEnemySpawnHeight = 0;

    public float MaxPlatformPositionX { get { return m_maxPlatformPositionX; } }
    public ObscuredInt GemsGained { get { return m_gemsGained; } set { m_gemsGained = value; } }
    public ObscuredInt HeightGainedInt { get { return m_heightGainedInt; } set { m_heightGainedInt = value; } }

    public float MoveLevelYMultiplier { get { return m_moveLevelYMultiplier; } }
    public float MoveLevelY { get { return m_moveLevelY; } set { m_moveLevelY = value; } }

    public List<Platform> Platforms { get { return m_platforms; } }


    public DataHolder_Region.Region RegionInfo { get { return m_regionInfo; } }

    public DataHolder_Region.Region RegionInfoPrior { get { return m_regionInfoPrior; } }
    public DataHolder_Region.Region RegionInfoNext { get { return m_regionInfoNext; } }

    public List<int> BonusesUsed { get { return m_bonusesUsed; } }

    public int RegionIndex { get { return m_regionIndex; } }

    public override void Initialize()
    {
        base.Initialize();
        
        // Cached so the unlock toast in Heartbeat fires at most once per run.
        m_joeyUnlocked = Core.StatManager.GetJoeyUnlocked();

        m_themeIdx = (int)Core.StatManager.GetTheme();

        // Order matters: GetRegionInfo sets m_regionInfo, which SetRegionInfoPlatform reads, and
        // GetPlatform below needs m_regionInfoPlatform. Both need m_themeIdx from the line above.
        GetRegionInfo();       
        SetRegionInfoPlatform();
        GetTileInfo();

        // Asset unloading is first flagged at height 1500 and then every 1500 after that.
        m_unloadHeight = 1500;
        m_unloadAssets = false;


        // Finds the world point at the viewport's bottom-left corner. Its x value, less a 0.25
        // margin, sets how far NextX may place platforms either side of centre.
        float distance = -10.0f + Camera.main.nearClipPlane;
        Vector3 point = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, distance));
        m_maxPlatformPositionX = point.x - 0.25f;

        // Resets the cursor so the first platform sits at (0, 3).
        m_globalPlatformInfo.m_coordX = 0.0f;
        m_globalPlatformInfo.m_coordY = 3;

        Vector3 spawnPos = SharedData.Zero;
        spawnPos.x = m_globalPlatformInfo.m_coordX;
        spawnPos.y = m_globalPlatformInfo.m_coordY;

        // Pads with zeros until the list matches the pickup table. If it is already that long, the
        // loop adds nothing.
        for(; m_bonusesUsed.Count< Core.GameManager.ObjectManager.DataHolderPickup.m_pickups.Count;)
        {
            m_bonusesUsed.Add(0);
        }
   
        //Reset Monkey
        for (int index = 0; index < Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys.Count; index++)
        {
            // Clears the spawn-once flags held on the shared monkey data, so those monkeys can
            // appear again in this run.
            Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys[index].m_didSpawn = false;
        }

        //Reset Points Of Interest
        for (int index = 0; index < Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest.Count; index++)
        {
            // Clears spawned flags on the shared point-of-interest data for the same reason.
            Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest[index].m_spawned = false;
        }


        // The first pick goes through GetPlatform, so it also flips m_randomPlatforms and sets
        // m_canSpawnEnemy for the next platform.
        DataHolder_Platform.PlatformInfo platform = GetPlatform();

        Transform transPlatform = SharedData.Spawn(platform.m_prefabPlatform.transform, spawnPos, SharedData.Identity, "Platforms");        
        transPlatform.position = spawnPos;
        Platform script = transPlatform.GetComponent<Platform>();
        // Prefabs without a Moveable get one here, because InitValues and SetMoveSpeed below need
        // it.
        if (script.Moveable == null)
        {
            script.Moveable = script.gameObject.AddComponent<Moveable>();
        }
        script.Moveable.InitValues(m_globalPlatformInfo.m_coordX, m_globalPlatformInfo.m_coordY, false);
        script.Moveable.SetMoveSpeed(script.m_moveSpeed);
        AddPlatformAttachment(script);
        m_platforms.Add(script);
        
        // Makes the first SpawnWall use the region's start tile. The next two walls use middle
        // tiles.
        m_spawnTileIntro = true;
        SpawnWall();
        SpawnWall();
        SpawnWall();


        // The theme's ground prefab goes on the Background layer under this manager's transform.
        GameObject ground = m_tileInfo.m_prefabGround;
        GameObject spawnedGround = (GameObject)SharedData.Instance(ground);

        spawnedGround.transform.SetLayer(LayerMask.NameToLayer("Background"));
        spawnedGround.transform.parent = gameObject.transform;
    }

    /// <summary>
    /// Picks the highest region index whose m_heightStart the height has reached. For example,
    /// starts 0, 1000, 3000 at height 1500 give index 1. When the index changes, it updates prior,
    /// current and next regions and starts ambience.
    /// </summary>
    void GetRegionInfo()
    {
        int regionIndex = -1;
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region.Count; i++)
        {
            DataHolder_Region.Region region = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[i];

            bool goodHeight = m_heightGainedInt >= region.m_heightStart;
            if (goodHeight)
            {
                regionIndex = i;
            }
        }

        if (regionIndex == -1)
        {
            Debug.LogError("Region Index is -1, something went wrong!");
        }

        // The rest runs only on a change, including the first call, where m_regionIndex is still
        // -1.
        if (m_regionIndex != regionIndex)
        {           
            // Entering any region after the first flags an end tile of the old region for the next
            // wall.
            if (regionIndex > 0)
            {
                m_spawnTileEnd = true;
            }

            // On the first call the prior index is -1, so it is clamped to 0 to give a valid prior
            // region.
            int priorIndex = m_regionIndex;
            if (priorIndex < 0)
            {
                priorIndex = 0;
            }

            m_regionIndexPrior = priorIndex;
            m_regionInfoPrior = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[priorIndex];
            // Marks where the new region takes effect for platforms, roughly past the walls
            // already stacked. For example, height 1000 with 3 walls gives 1000 + 750 - 500 =
            // 1250.
            m_lastRegionSpawnHeight = m_heightGainedInt + m_walls.Count * 250 - 500;

            m_regionIndex = regionIndex;
            m_regionInfo = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[regionIndex];

            string prior = m_regionInfoPrior.m_ambienceAudio;
            string next = m_regionInfo.m_ambienceAudio;

            // Ambience changes only when the new region names a non-empty clip.
            if(next.Length > 0)
            {
                StartCoroutine(PlayAmbience(prior, next));
            }
           

            // Clamped so the last region is its own next region.
            int nextIndex = regionIndex + 1;
            int count = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region.Count - 1;
            if (nextIndex > count)
            {
                nextIndex = count;
            }
            m_regionInfoNext = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[nextIndex];
        }
    }

    /// <summary>
    /// Fades out the prior clip over 0.25 and waits 0.5 before starting the new one. With no prior
    /// clip, the new one starts at once.
    /// </summary>
    IEnumerator PlayAmbience(string InPriorAmbience, string InNewAmbience)
    {
        if (InPriorAmbience.Length > 0)
        {
            SharedData.StopAudio(InPriorAmbience, 0.25f);
            yield return new WaitForSeconds(0.5f);
        }

        SharedData.PlayAudio(InNewAmbience);
    }

    void GetTileInfo()
    {
        m_tileInfo = Core.GameManager.ObjectManager.DataHolderTile.m_tileInfo[m_themeIdx];
    }

    public int GetScore()
    {
        // Score is height plus gems; both are ObscuredInt values.
        return m_heightGainedInt + m_gemsGained;
    }

    /// <summary>
    /// Two-step unload. For example, with the threshold at 1500 and height 1600, one call sets the
    /// flag and moves the threshold to 3000, and the next call unloads.
    /// </summary>
    void UnloadAssets()
    {
        if (m_unloadAssets)
        {
            Debug.Log("Unload Assets");
            SharedData.Unload();
            m_unloadAssets = false;
        }

        if (m_heightGainedInt >= m_unloadHeight)
        {
            Debug.Log("Set Unload Assets");
            m_unloadHeight += 1500;
            m_unloadAssets = true;
        }
    }

    /// <summary>
    /// Platform content follows the prior region until height passes m_lastRegionSpawnHeight, then
    /// the current region.
    /// </summary>
    void SetRegionInfoPlatform()
    {
        DataHolder_Region.Region regionPlatform = null;
        if(m_lastRegionSpawnHeight > m_heightGainedInt)
        {
            regionPlatform = m_regionInfoPrior;
        }
        else
        {
            regionPlatform = m_regionInfo;
        }
        m_regionInfoPlatform = regionPlatform;
    }
    
    public override void Heartbeat()
    {
        base.Heartbeat();
        // Refreshed before spawning, so a region change this frame affects the platforms and walls
        // spawned below.
        GetRegionInfo();
        SetRegionInfoPlatform();
        GetTileInfo();

        // Removes platforms whose objects are destroyed. A destroyed UnityEngine.Object compares
        // equal to null.
        for (int index = 0; index < m_platforms.Count; index++)
        {
            if (m_platforms[index] == null)
            {
                m_platforms.RemoveAt(index);
                Debug.Log("Removed Null Platform: " + index);
            }
        }

        // Top-up loop. A call that spawns an enemy adds no platform but still advances the cursor,
        // so the loop keeps going until 20 platforms exist.
        while(m_platforms.Count < 20)
        {            
            SpawnNewPlatform();
        }

        // Walls removed by ResetWall are replaced here. SpawnWall also switches to end and start
        // tiles after a region change.
        while (m_walls.Count < 3)
        {
            SpawnWall();
        }

        SpawnPointOfInterest();
        SpawnToast();

        // Fires once when height passes the requirement, unless the stat manager already reported
        // the unlock.
        if(!m_joeyUnlocked && m_heightGainedInt > Core.StatManager.JoeyHeightRequired)
        {
            UI_Toast.Toast toast = new UI_Toast.Toast();            
            toast.m_locKey = "joeyunlockedtoast";
            toast.m_spriteL = "icn_AJ_emblem";
            toast.m_spriteR = "Frame_icn_kangaroo";
            Core.GameManager.ObjectManager.Toast.AddToast(toast, true);
            m_joeyUnlocked = true;
        }

        // Re-chains walls every beat: the first wall goes at the origin and each later wall at the
        // previous wall's AttachmentOffset, shifted by MoveLevelY.
        for (int index = 0; index < m_walls.Count; index++)
        {
            Wall priorWall = null;

            int indexPrior = index - 1;
            if (indexPrior >= 0)
            {
                priorWall = m_walls[indexPrior];
            }

            Wall curWall = m_walls[index];

            if (priorWall != null)
            {
                Vector3 priorPosition = priorWall.AttachmentOffset.position;
                curWall.SetPosition(priorPosition, MoveLevelY);
            }
            else
            {                
                curWall.SetPosition(SharedData.Zero, MoveLevelY);
            }
        }
    }
    /// <summary>
    /// Places a new wall on top of the last one, at its AttachmentOffset, or at the origin for the
    /// first wall. If the offset node is missing, it logs an error and uses the origin.
    /// </summary>
    void SpawnWall()
    {
        Vector3 priorPosition = SharedData.Zero;
        Wall priorWall = null;
        if (m_walls.Count > 0)
        {
            priorWall = m_walls[m_walls.Count - 1];
            if(priorWall.AttachmentOffset == null)
            {
                Debug.LogError(priorWall.gameObject.name + " is missing an offset node");
            }
            else
            {
                priorPosition = priorWall.AttachmentOffset.position;
            }
        }

        Wall wall = null;


        // An end tile takes the prior region's tileset because it closes that region. It also sets
        // the intro flag so the next wall opens the current region.
        if (m_spawnTileEnd)
        {
            wall = SharedData.RandomWall(m_tileInfo.m_regionResource[m_regionIndexPrior].m_tileEnd);
            m_spawnTileIntro = true;
            m_spawnTileEnd = false;
        }
        else if(m_spawnTileIntro)
        {
            wall = SharedData.RandomWall(m_tileInfo.m_regionResource[m_regionIndex].m_tileStart);
            m_spawnTileIntro = false;
        }
        else
        {
            wall = SharedData.RandomWall(m_tileInfo.m_regionResource[m_regionIndex].m_tileMiddle);
        }

        Transform spawnTransform = SharedData.Spawn(wall.transform, priorPosition, wall.transform.rotation, "Walls");

        Wall script = spawnTransform.GetComponent<Wall>();

        AttachToWall(script);

        // The first wall ever spawned provides the Camera_Locator child used as the intro camera
        // target.
        if (!m_introCameraSet)
        {
            Transform camLocator = spawnTransform.transform.FindChildByName("Camera_Locator", false);
            Core.GameManager.ObjectManager.Cameras.m_introCameraTransform = camLocator;
            m_introCameraSet = true;
        }

        m_walls.Add(script);
    }
    /// <summary>
    /// Rolls 0–100 for each tile attachment and keeps it when the roll is at most m_percent (30
    /// means roughly 30%). It picks a random child node with that name, builds a parent (prefab or
    /// empty object), and loads a random resource under it. The parent takes the node's layer.
    /// </summary>
    void AttachToWall(Wall InWall)
    {
        for (int index = 0; index < m_tileInfo.m_attachments.Count; index++)
        {
            DataHolder_Tile.TileInfo.Attached attached = m_tileInfo.m_attachments[index];
            float randPercent = SharedData.Randomize(100.0f);
            if (randPercent <= attached.m_percent)
            {
                List<Transform> transforms = InWall.transform.FindChildrenByName(new string[1] { attached.m_nodeName });
                if (transforms.Count > 0)
                {
                    Transform finalTransform = SharedData.RandomTransform(transforms);
                    if (finalTransform != null)
                    {
                        GameObject mainParentNode = null;
                        if (attached.m_prefab != null)
                        {
                            mainParentNode = (GameObject)SharedData.Instance(attached.m_prefab);
                        }
                        else
                        {
                            // With no prefab, an empty object serves as the parent so the loaded
                            // resource still gets local zero transforms.
                            mainParentNode = new GameObject();
                        }

                        mainParentNode.transform.parent = finalTransform.transform;
                        mainParentNode.transform.localPosition = SharedData.Zero;
                        mainParentNode.transform.localRotation = SharedData.Identity;
                        mainParentNode.transform.localScale = SharedData.One;

                        string attachName = SharedData.RandomString(attached.m_resourceName);

                        GameObject attachmentPrefab = (GameObject)SharedData.Load(attachName);

                        GameObject attachment = (GameObject)SharedData.Instance(attachmentPrefab);

                        attachment.transform.parent = mainParentNode.transform;
                        attachment.transform.localPosition = SharedData.Zero;
                        attachment.transform.localRotation = SharedData.Identity;
                        attachment.transform.localScale = SharedData.One;                      
                        mainParentNode.transform.SetLayer(finalTransform.transform.gameObject.layer);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The wall is despawned and removed, and Heartbeat spawns a replacement at the top of the
    /// stack.
    /// </summary>
    public void ResetWall(Wall InWall)
    {
        InWall.Despawn();        
        m_walls.Remove(InWall);
    }
    /// <summary>
    /// Picks x as a fraction of the limit. For example, limit 2 and a roll of 50 give 2 × 50 / 100
    /// = 1.0. It calls itself until the new x is more than 0.75 from the last platform's x.
    /// </summary>
    void NextX()
    {
        float multiplier = 100.0f;
        float distanceAllowed = 0.75f;
        float max = Mathf.Abs(m_maxPlatformPositionX);
        float newX = max * SharedData.Randomize(-multiplier, multiplier);      
        newX = newX / multiplier;

        float distanceFromLast = newX - m_lastPosition.x;
        distanceFromLast = Mathf.Abs(distanceFromLast);
        if (distanceFromLast > distanceAllowed)
        {
            m_globalPlatformInfo.m_coordX = newX;
        }
        else
        {
            NextX();
        }
    }
    void NextY()
    {      
        // Spacing comes from the platform region's min and max, so a region change alters density
        // only once m_regionInfoPlatform switches.
        float newY = SharedData.Randomize(m_regionInfoPlatform.m_platformSpacingMin, m_regionInfoPlatform.m_platformSpacingMax);
        m_globalPlatformInfo.m_coordY += newY;
    }
    /// <summary>
    /// Only drops the list entry; Heartbeat refills the list.
    /// </summary>
    public void ResetPlatform(Platform InPlatform)
    {      
        m_platforms.Remove(InPlatform);
    }
    /// <summary>
    /// Runs only when height has risen since the last check, and spawns at most one point of
    /// interest per call: the first unspawned one whose height is passed. It spawns at its own
    /// offset rather than at the cursor.
    /// </summary>
    void SpawnPointOfInterest()
    {
        if(m_heightGainedInt > m_lastPositionPOI)
        {
            for (int index = 0; index < Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest.Count; index++)
            {
                DataHolder_POI.PointOfInterestInfo pointOfInterest = Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest[index];
                if(pointOfInterest.m_spawned == false && m_heightGainedInt > pointOfInterest.m_height)
                {
                    Quaternion rot = Quaternion.Euler(pointOfInterest.m_rotation);
                    Transform trans = SharedData.Spawn(pointOfInterest.m_prefab.transform, pointOfInterest.m_offset, rot, "POI");

                    PointOfInterest script = trans.gameObject.GetComponent<PointOfInterest>();
                    script.SetPointOfInterest(pointOfInterest);
                    if (script.Moveable == null)
                    {
                        script.Moveable = trans.gameObject.AddComponent<Moveable>();
                    }
                    script.Moveable.InitValues(pointOfInterest.m_offset.x, pointOfInterest.m_offset.y, true);
                    
                    pointOfInterest.m_spawned = true;
                    break;
                }
            }
            
            // Recorded even when nothing spawned, so the scan waits for the next rise in height.
            m_lastPositionPOI = m_heightGainedInt;            
        }

        
    }
    void SpawnToast()
    {
        // At most one toast per call. For example, at height 36000 the toasts for 25000, 30000 and
        // 35000 show on three successive beats.
        if(m_heightGainedInt >= m_lastPositionToast)
        {
            UI_Toast.Toast toast = new UI_Toast.Toast();
            toast.m_locKey = "Reached height of " + SharedData.FormatNumber(m_lastPositionToast);
            Core.GameManager.ObjectManager.Toast.AddToast(toast, false);
            m_lastPositionToast += m_lastPositionToastIncrement;
        }
    }
    /// <summary>
    /// Places an enemy from GetPossibleEnemies at the cursor. A true result makes SpawnNewPlatform
    /// skip the platform for that slot.
    /// </summary>
    bool SpawnEnemy(Vector3 InPos)
    {
        int possibleEnemies = GetPossibleEnemies();
        if(possibleEnemies >= 0)
        {
            DataHolder_Enemy.EnemyInfo enemyInfo = Core.GameManager.ObjectManager.DataHolderEnemy.m_enemies[possibleEnemies];
            Quaternion rotation = Core.GameManager.ObjectManager.DataHolderEnemy.m_prefabEnemy.transform.rotation;
            Transform transEnemy = SharedData.Spawn(Core.GameManager.ObjectManager.DataHolderEnemy.m_prefabEnemy.transform, InPos, rotation, "Enemies");
            // Uses the enemy entry's rotation in place of the prefab rotation used at spawn.
            transEnemy.localEulerAngles = enemyInfo.m_rotation;
            Enemy scriptEnemy = transEnemy.GetComponent<Enemy>();
            scriptEnemy.SetCanShoot(enemyInfo.m_canShoot, enemyInfo.m_fireSpeed, enemyInfo.m_projectileSpeed);

            Moveable moveable = transEnemy.gameObject.GetComponent<Moveable>();
            if (moveable == null)
            {
                moveable = transEnemy.gameObject.AddComponent<Moveable>();
            }
            moveable.InitValues(m_globalPlatformInfo.m_coordX, m_globalPlatformInfo.m_coordY, false);
            moveable.SetMoveSpeed(enemyInfo.m_moveSpeed);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns a pickup index, or -1 while the cursor is still below m_lastPickupHeight.
    /// </summary>
    int GetBonus()
    {
        int index = -1;

        int yCoord = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier);
        float diff = m_lastPickupHeight - yCoord;

        if (diff <= 0.0f)
        {
            float randPercent = SharedData.Randomize(100.0f);
            float selectedPercent = 0.0f;
            // Entries act as thresholds for one roll from 0 to 100, and the first threshold at or
            // above the roll wins. If none matches, no pickup (-1) comes back.
            for (int i = 0; i < m_regionInfoPlatform.m_pickups.Count; i++)
            {
                selectedPercent = m_regionInfoPlatform.m_pickups[i].m_percentage;
                if (randPercent <= selectedPercent)
                {
                    index = m_regionInfoPlatform.m_pickups[i].m_index;
                    // The next pickup waits for this height. For example, yCoord 123 with
                    // increment 50 gives 173.
                    m_lastPickupHeight = yCoord + m_regionInfoPlatform.m_pickupHeightIncrement;
                    break;
                }
            }
        }
        return index;
    }
    /// <summary>
    /// Only a default platform with no attachment can get a monkey. The first monkey entry that
    /// matches the platform region's index, height and spacing wins. A spawn-once entry is marked
    /// so it cannot win again this run.
    /// </summary>
    void SpawnMonkey(Platform InPlatform)
    {
        bool canSpawnMonkey = false;
        DataHolder_Monkey.MonkeyInfo monkeyInfo = null;
        

        if (InPlatform.Attachment == null && InPlatform.m_type == Platform.EPlatformType.DEFAULT)
        {            
            int yCoord = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * MoveLevelYMultiplier);
            int diffFromLastSpawn = m_lastMonkeySpawn - yCoord;

            for (int index = 0; index < Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys.Count; index++)
            {
                monkeyInfo = Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys[index];               

                int regionIndex = -1;
                // Same prior-or-current rule as SetRegionInfoPlatform, so a monkey matches the
                // region whose content is being spawned.
                if (m_lastRegionSpawnHeight > m_heightGainedInt)
                {
                    regionIndex = m_regionIndexPrior;
                }
                else
                {
                    regionIndex = m_regionIndex;
                }
                if (monkeyInfo != null && diffFromLastSpawn <= 0.0f && yCoord >= monkeyInfo.m_heightIncrement && regionIndex == monkeyInfo.m_tileIndex)
                {
                    if (monkeyInfo.m_spawnOnce)
                    {
                        if (!monkeyInfo.m_didSpawn)
                        {
                            m_lastMonkeySpawn = yCoord + monkeyInfo.m_heightIncrement;
                            canSpawnMonkey = true;
                            monkeyInfo.m_didSpawn = true;
                            break;
                        }
                    }
                    else
                    {
                        m_lastMonkeySpawn = yCoord + monkeyInfo.m_heightIncrement;
                        canSpawnMonkey = true;
                        break;
                    }
                }
            }
        }

        if (!canSpawnMonkey)
        {
           
            return;
        }


        float moveableX = InPlatform.Moveable.Position.x;
        float moveableY = InPlatform.Moveable.Position.y;

        Vector3 pos = SharedData.Zero;
        pos.x = moveableX;
        pos.y = moveableY;

        // Parented to the platform, 0.4 above it, so it rides along with the platform.
        Transform monkey = SharedData.Spawn(Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeyPrefab.transform, InPlatform.transform.position, SharedData.Identity, "Monkeys");

        Monkey scriptMonkey = monkey.GetComponent<Monkey>();
        scriptMonkey.GemIndex = monkeyInfo.m_gemIndex;
        scriptMonkey.GemAmount = monkeyInfo.m_gemAmount;

        monkey.parent = InPlatform.gameObject.transform;

        Vector3 newPos = SharedData.Zero;
        newPos.y = 0.4f;
        monkey.localPosition = newPos;
        monkey.localRotation = SharedData.Identity;
       
        // Sets the monkey as the platform's attachment. SpawnBonus and SpawnGem run next and need
        // Attachment to be null.
        InPlatform.SetAttachment(scriptMonkey);
    }
    /// <summary>
    /// One roll from 0 to 100. In weighted mode, the first entry whose percentage is at or above
    /// the roll is the only candidate: entries 60 and 100 with a roll of 70 pick the second. In the
    /// other mode, all entries are candidates and one is chosen uniformly. Empty candidates or a
    /// breakable platform in the other mode cause a retry.
    /// </summary>
    DataHolder_Platform.PlatformInfo GetPlatform()
    {
        List<int> validIndices = new List<int>();
        int index = -1;

        float randPercent = SharedData.Randomize(100.0f);
        
        for (int i=0; i< m_regionInfoPlatform.m_platforms.Count; i++)
        {                                  

            if (m_randomPlatforms)
            {
                int platformIndex = m_regionInfoPlatform.m_platforms[i].m_index;
                float platformPercent = m_regionInfoPlatform.m_platforms[i].m_percentage;

                if (randPercent <= platformPercent)
                {
                    validIndices.Add(platformIndex);
                    break;
                }             
            }
            else
            {
                int platformIndex = m_regionInfoPlatform.m_platforms[i].m_index;
                validIndices.Add(platformIndex);
            }
        }

        if (validIndices.Count > 0)
        {
            index = SharedData.Randomize(0, validIndices.Count);
            // Clamp keeps the random index inside the candidate list.
            index = Mathf.Clamp(index, 0, validIndices.Count-1);
        }
        else
        {
            return GetPlatform();
        }

        DataHolder_Platform.PlatformInfo platform = Core.GameManager.ObjectManager.DataHolderPlatform.m_platforms[validIndices[index]];
        if(!m_randomPlatforms && platform.m_prefabPlatform.m_type == Platform.EPlatformType.BREAKABLE)
        {
            return GetPlatform();
        }
        // Runs only on an accepted pick, so retries keep the same mode. An enemy may replace the
        // platform that follows a weighted pick.
        m_canSpawnEnemy = m_randomPlatforms;
        m_randomPlatforms = !m_randomPlatforms;
        return platform;
    }
	void SpawnNewPlatform()
    {
        // Cursor first, then the pick, because GetPlatform sets m_canSpawnEnemy, which is read
        // below.
        NextX();
        NextY();

        DataHolder_Platform.PlatformInfo platform = GetPlatform();

        Vector3 spawnPos = SharedData.Zero;
        spawnPos.x = m_globalPlatformInfo.m_coordX;
        spawnPos.y = m_globalPlatformInfo.m_coordY;

        // Stored even when an enemy takes the slot, so the next NextX still spaces away from it.
        m_lastPosition = spawnPos;

        bool enemySpawned = false;
        if (m_canSpawnEnemy)
        {
           enemySpawned = SpawnEnemy(spawnPos);
        }

        if (enemySpawned)
        {
            return;
        }

       
        Transform transPlatform = SharedData.Spawn(platform.m_prefabPlatform.transform, spawnPos, SharedData.Identity, "Platforms");                 
                
        Platform script = transPlatform.GetComponent<Platform>();

        if (script.Moveable == null)
        {
            script.Moveable = script.gameObject.AddComponent<Moveable>();
        }
        script.Moveable.InitValues(spawnPos.x, spawnPos.y, false);
        script.Moveable.SetMoveSpeed(script.m_moveSpeed);
        AddPlatformAttachment(script);
        m_platforms.Add(script);        
    }
    /// <summary>
    /// Order matters: monkey, then pickup, then gem. Each checks Attachment, so a platform ends up
    /// with at most one of them.
    /// </summary>
    void AddPlatformAttachment(Platform InPlatform)
    {
        SpawnMonkey(InPlatform);
        SpawnBonus(InPlatform);
        SpawnGem(InPlatform);
    }
    /// <summary>
    /// Returns an enemy index, or -1 when the cursor is still below m_lastEnemySpawnHeight. The
    /// height check does not depend on the entry, so either all of the region's enemies qualify or
    /// none do.
    /// </summary>
    int GetPossibleEnemies()
    {
        int index = -1;

        int yCoord = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier);
        int diff = m_lastEnemySpawnHeight - yCoord;

        if (diff <= 0.0f)
        {
            List<int> possibleEnemies = new List<int>();
            for (int i = 0; i < m_regionInfoPlatform.m_enemyIndexes.Count; i++)
            {
                int enemyIndex = m_regionInfoPlatform.m_enemyIndexes[i];

                if(yCoord >= m_regionInfoPlatform.m_enemyHeightIncrement)
                {
                    possibleEnemies.Add(enemyIndex);
                }                
            }

            if (possibleEnemies.Count > 0)
            {
                index = SharedData.RandomInt(possibleEnemies);
                m_lastEnemySpawnHeight = yCoord + m_regionInfoPlatform.m_enemyHeightIncrement;
            }
        }
        return index;
    }
    /// <summary>
    /// Only a default platform still free after SpawnMonkey can get a pickup.
    /// </summary>
    void SpawnBonus(Platform InPlatform)
    {
        bool spawnBonus = false;
        if (InPlatform.Attachment == null && InPlatform.m_type == Platform.EPlatformType.DEFAULT)
        {
            spawnBonus = true;
        }

        if (!spawnBonus)
        {
            return;
        }

        int bonusIndex = GetBonus();
        if (bonusIndex >= 0)
        {
            SpawnPickup(InPlatform, bonusIndex);
        }
    }
    /// <summary>
    /// Parents the pickup to the platform using offsets from the prefab's script. It records the
    /// pickup index in m_id and the platform in m_platformParent.
    /// </summary>
    Bonus SpawnPickup(Platform InPlatform, int InIndex)
    {
        DataHolder_Pickup.PickupInfo pickupInfo = Core.GameManager.ObjectManager.DataHolderPickup.m_pickups[InIndex];

        Transform transPickup = SharedData.Spawn(pickupInfo.m_pickupPrefab.transform, InPlatform.transform.position, SharedData.Identity, "Pickups");
        Bonus script = transPickup.GetComponent<Bonus>();
        transPickup.parent = InPlatform.gameObject.transform;

        transPickup.transform.localPosition = script.m_posOffset;
        transPickup.transform.localEulerAngles = script.m_rotOffset;

        script.m_platformParent = InPlatform;
        script.m_id = InIndex;

        InPlatform.SetAttachment(script);

        return script;
    }
    void SpawnGem(Platform InPlatform)
    {
        bool spawnGem = false;
        // Needs a jumpable platform with no attachment. The roll must be strictly below
        // m_randomGemPercent, so a value of 0 never spawns a gem.
        if (InPlatform.m_jumpable && InPlatform.Attachment == null)
        {
            float rand = SharedData.Randomize(100.0f);
            if (rand < m_regionInfoPlatform.m_randomGemPercent)
            {
                spawnGem = true;
            }
        }

        if (!spawnGem)
        {
            return;
        }

        DataHolder_Gem.GemInfo gemInfo = null;
        List<int> validGems = new List<int>();
        for (int i = 0; i < m_regionInfoPlatform.m_gemIndexes.Count; i++)
        {
            int gemIndex = m_regionInfoPlatform.m_gemIndexes[i];
            validGems.Add(gemIndex);
        }
  
        int index = SharedData.RandomInt(validGems);
        gemInfo = Core.GameManager.ObjectManager.DataHolderGem.m_gems[index];

        Transform transPickup = SharedData.Spawn(gemInfo.m_gemPrefab.transform, InPlatform.transform.position, SharedData.Identity, "Pickups");
        Bonus_Gem script = transPickup.GetComponent<Bonus_Gem>();
        transPickup.parent = InPlatform.gameObject.transform;

        transPickup.transform.localPosition = script.m_posOffset;
        transPickup.transform.localRotation = SharedData.Identity;
       
        script.m_platformParent = InPlatform;        

        InPlatform.SetAttachment(script);
    }
    /// <summary>
    /// InID is a pickup table index. Initialize padded the list to that table's length.
    /// </summary>
    public void BonusUsed(int InID)
    {
        m_bonusesUsed[InID]++;
    }
}
