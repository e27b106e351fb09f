    /*
     * Sets up the shared state for match-3 gameplay and handles a few global game messages. Start
     * is a coroutine: it registers scene objects, components, sound pools, materials, textures and
     * effect prefabs in the GlSingleton registry, yielding a frame at intervals so the loading is
     * spread over several frames. The three sound-registration coroutines then run one after
     * another, and the GamePlayLoaded flag is set last. While enabled, the component answers the
     * AddScore, InitGameProgress and WaitAndDropMagicDevice messages. Every frame, Update polls a
     * Ctrl+Alt key chord that switches between normal play, a cheat mode and an edit mode.
     */
    using UnityEngine;
    using System.Collections;

    [System.Serializable()]
    public class GlobalGamePlay : MonoBehaviour
    {
        public int gameAreaWidth = 20; //кол-во ячеек, по горизонтали
        public int gameAreaHeight = 14; //кол-во ячеек по вертикали

        /// <summary>
        /// Guard shared by the CheckCheats coroutines. It stays true while one of them waits out
        /// its one-second pause, so the coroutines started on later frames return at once.
        /// </summary>
        bool checkCheats = false;

        public GlobalGamePlay() {}

        /// <summary>
        /// Subscribes the three message handlers. OnDisable removes the same method groups, and
        /// delegates built from the same method on the same instance compare equal, so disabling
        /// the component detaches exactly these handlers.
        /// </summary>
        public void OnEnable()
        {
            Msg.AddListener("AddScore", (MsgDelegate1) (AddScore));
            Msg.AddListener("InitGameProgress", (MsgDelegate) (InitGameProgress));
            Msg.AddListener("WaitAndDropMagicDevice", (MsgDelegate) (WaitAndDropMagicDevice));
        }

        public void OnDisable()
        {
            Msg.RemoveListener("AddScore", (MsgDelegate1) (AddScore));
            Msg.RemoveListener("InitGameProgress", (MsgDelegate) (InitGameProgress));
            Msg.RemoveListener("WaitAndDropMagicDevice", (MsgDelegate) (WaitAndDropMagicDevice));
        }
        /// <summary>
        /// Resets Story progress to its starting values: last level and last completed level 1,
        /// empty difficulty and zero total score. It also sends SetMinCharge with the coin energy
        /// id for Story.
        /// </summary>
        public void InitGameProgress()
        {
            GlSingleton.I().Player().SetLastLevel ("Story", 1);
            GlSingleton.I().Player().SetLastLevelComplited ("Story", 1);
            GlSingleton.I().Player().SetDifficulty ("Story", string.Empty);
            GlSingleton.I().Player().SetTotalScore ("Story", 0);
            // Resets the registry key that AddScore builds as "TotalScore" plus the game type, so
            // Story scoring restarts from 0 when GameType is "Story".
            GlSingleton.I().ReReg ("TotalScoreStory", 0);
            Msg.Call ("SetMinCharge", ChargeDevice.GetCoinEnergyID ("Story"));
        } 
        /// <summary>
        /// Runs as a Unity coroutine. Each yield return null resumes on the next frame, and each
        /// yield return StartCoroutine waits until the nested coroutine has finished.
        /// </summary>
        public IEnumerator Start() 
        {
            GlSingleton gl = GlSingleton.I();

            // CenterGame must exist in the scene under that exact name. Reg hands back the object,
            // so it is cast and kept to host the components added below.
            GameObject centerGame = (GameObject)gl.Reg("CenterGame", GameObject.Find("CenterGame"));
            gl.Reg ("TimeManager", centerGame.AddComponent("TimeManager"));
            // Four separate SoundManager instances, each built with the argument 20. Explosions,
            // drops and magic devices therefore each use their own manager.
            gl.Reg("ExplodePieceSoundManager", new SoundManager(20));
            gl.Reg("ExplodeBlockSoundManager", new SoundManager(20));
            gl.Reg("DropSoundManager", new SoundManager(20));
            gl.Reg("MagicDeviceSoundManager", new SoundManager(20));

            gl.Reg ("GameAreaWidth", gameAreaWidth);
            gl.Reg ("GameAreaHeight", gameAreaHeight);
            // Grid step derived from the board width. With the default width of 20 it is 10 / 21 ≈
            // 0.476. The cast to float makes the division fractional; with integers it would give
            // 0.
            float step = 10/((float)(gameAreaWidth+1));
            gl.Reg("GridStep", step);
            gl.Reg ("whiteMaterial", (Material)Resources.Load("Effect/whiteMaterial"));

            // Ends the first frame of setup. Everything below runs on the next frame.
            yield return null;

            gl.Reg("FpsPieceManager", new FpsCounter());
            GameObject gameScaleGo = (GameObject)gl.Reg("GameScale", GameObject.Find("GameScale"));
            gl.Reg ("LeftBottom", GameObject.Find("LeftBottom"));
            gl.Reg ("BrushAnchor", GameObject.Find("BrushAnchor"));
            // Needs MenuManager to be registered already. The gameplay scale object is added to
            // its menu table under the key GamePlay.
            MenuManager mm = (MenuManager)GlSingleton.I().Get("MenuManager");
            mm.menuHash.Add("GamePlay", new MenuElement(gameScaleGo, new Vector2(1,1), "Flip", new Vector2(10,7.5f), false)); 
            GlSingleton.I().Reg ("ShowingTips", false);

            // Loads each element material and registers it under its key. Reg returns the value,
            // which is why the cast is repeated for each one.
            Material m = (Material)gl.Reg ("ElementMaterial", (Material)Resources.Load("Element/Materials/ElementMaterial")); 
            m = (Material)gl.Reg ("ArtifactMaterial", (Material)Resources.Load("Element/Materials/ArtifactMaterial")); 
            m = (Material)gl.Reg ("Artifact3Material", (Material)Resources.Load("Element/Materials/Artifact3Material")); 
            m = (Material)gl.Reg ("Artifact2Material", (Material)Resources.Load("Element/Materials/Artifact2Material")); 
            m = (Material)gl.Reg ("m_tex003Material", (Material)Resources.Load("Element/Materials/m_tex003_galo")); 

            gl.Reg ("ParticleLine", (GameObject)Resources.Load ("Effect/ParticleLine_prefab"));

            // Builds three standalone objects, each holding a ChargeDevice. Every charge coroutine
            // is started on its own device, so it runs as long as that component exists. The
            // Arcade and Story coins are placed at the same position.
            GameObject chargeCoinGo = new GameObject("ChargeArcadeCoin");
            chargeCoinGo.transform.position = new Vector3(4.677756f, 4.689486f, 0);
            ChargeDevice chargeDevice = (ChargeDevice) chargeCoinGo.AddComponent ("ChargeDevice");
            chargeDevice.StartCoroutine(chargeDevice.SetCoinNonVisualCharge("Arcade"));
            GlSingleton.I().Reg ("ChargeArcadeCoin", chargeDevice);
        
            chargeCoinGo = new GameObject("ChargeStoryCoin");
            chargeCoinGo.transform.position = new Vector3(4.677756f, 4.689486f, 0);
            chargeDevice = (ChargeDevice) chargeCoinGo.AddComponent ("ChargeDevice");
            chargeDevice.StartCoroutine(chargeDevice.SetCoinNonVisualCharge("Story"));
            GlSingleton.I().Reg ("ChargeStoryCoin", chargeDevice);

            chargeCoinGo = new GameObject("ChargeHint");
            chargeCoinGo.transform.position = new Vector3(4.417371f, -1.736863f, 0);
            chargeDevice = (ChargeDevice) chargeCoinGo.AddComponent ("ChargeDevice");
            chargeDevice.StartCoroutine(chargeDevice.SetHintNonVisualCharge());
            GlSingleton.I().Reg ("ChargeHint", chargeDevice);

            // AddComponent runs the new component's Awake immediately. The grid size, step,
            // materials and effects registered above are therefore in the registry before
            // GameArea, PuzzleArea, HiddenObjectArea and TenHiddenArea are created.
            gl.Reg ("GameArea", centerGame.AddComponent ("GameArea"));
            gl.Reg ("PuzzleAnchor", GameObject.Find ("PuzzleAnchor"));
            gl.Reg ("PuzzleGrid", GameObject.Find("PuzzleGrid"));
            gl.Reg ("PuzzleArea", centerGame.AddComponent ("PuzzleArea"));

            gl.Reg ("PuzzleTex1", (Texture2D)Resources.Load ("Puzzle/Cards_Puzzle1"));
            gl.Reg ("PuzzleTex2", (Texture2D)Resources.Load ("Puzzle/Cards_Puzzle2"));

            gl.Reg ("HiddenObjectAnchor", GameObject.Find("HiddenObjectAnchor"));
            gl.Reg ("HiddenObjectArea", centerGame.AddComponent ("HiddenObjectArea"));

            gl.Reg ("TenAnchor", GameObject.Find("TenAnchor"));
            gl.Reg ("TenHiddenArea", centerGame.AddComponent ("TenHiddenArea"));

            gl.Reg ("BombParticle", (GameObject)Resources.Load ("Effect/BombParticle_prefab"));
            gl.Reg ("BombParticleGreen", (GameObject)Resources.Load ("Effect/BombParticleGreen_prefab"));
            gl.Reg ("BombParticleMaple", (GameObject)Resources.Load ("Effect/BombParticleMaple_prefab"));
            gl.Reg ("LightningParticle", (GameObject)Resources.Load ("Effect/LightningParticle_prefab"));
            gl.Reg ("VerticalLightning", (GameObject)Resources.Load ("Effect/VerticalLightning_prefab"));
            gl.Reg ("VerticalLightning1", (GameObject)Resources.Load ("Effect/VerticalLightning1_prefab"));
            gl.Reg ("VerticalLightning2", (GameObject)Resources.Load ("Effect/VerticalLightning2_prefab"));
            gl.Reg ("VerticalLightning3", (GameObject)Resources.Load ("Effect/VerticalLightning3_prefab"));

            gl.Reg ("ParticlePieceExplode", (GameObject)Resources.Load ("Effect/ParticlePieceExplode"));
            gl.Reg ("ParticleTextureExplode", (GameObject)Resources.Load ("Effect/ParticleTextureExplode"));
            gl.Reg ("StarParticle2", (GameObject)Resources.Load ("Effect/StarParticle2_prefab"));
            gl.Reg ("IceWaveParticle", (GameObject)Resources.Load ("Effect/IceWaveParticle_prefab"));
            
            gl.Reg ("IceParticle", (GameObject)Resources.Load ("Effect/IceParticle_prefab"));
            gl.Reg ("IceParticle2", (GameObject)Resources.Load ("Effect/IceParticle2_prefab"));
            gl.Reg ("IceParticle3", (GameObject)Resources.Load ("Effect/IceParticle3_prefab"));
            gl.Reg ("StarWheel", (GameObject)Resources.Load ("Effect/StarWheel_prefab"));
            gl.Reg ("WindParticle0", (GameObject)Resources.Load ("Effect/WindParticle0_prefab"));
            gl.Reg ("WindParticle1", (GameObject)Resources.Load ("Effect/WindParticle1_prefab"));
            gl.Reg ("WindParticle2", (GameObject)Resources.Load ("Effect/WindParticle2_prefab"));
            gl.Reg ("WindParticle3", (GameObject)Resources.Load ("Effect/WindParticle3_prefab"));
            gl.Reg ("FlyWind", (GameObject)Resources.Load ("Effect/FlyWind2_prefab"));
            
            gl.Reg ("ArtifactDefense", (GameObject)Resources.Load ("Element/ArtifactDefense_prefab"));
            
            gl.Reg ("FireParticle4", (GameObject)Resources.Load ("Effect/FireParticle4_prefab"));
            gl.Reg ("DisperseParticle1", (GameObject)Resources.Load ("Effect/DisperseParticle1_prefab"));
            gl.Reg ("DisperseParticle2", (GameObject)Resources.Load ("Effect/DisperseParticle2_prefab"));
            gl.Reg ("DisperseParticle3", (GameObject)Resources.Load ("Effect/DisperseParticle3_prefab"));
            gl.Reg ("BeeParticle0", (GameObject)Resources.Load ("Effect/BeeParticle0_prefab"));
            gl.Reg ("FlashParticles1", (GameObject)Resources.Load ("Effect/FlashParticles1_prefab"));
            gl.Reg ("FlashParticles2", (GameObject)Resources.Load ("Effect/FlashParticles2_prefab"));
            gl.Reg ("TrailParticles1", (GameObject)Resources.Load ("Effect/TrailParticles1_prefab"));

            gl.Reg("Exploder", new Exploder());

            // Moves GameScale to x = 30 and keeps its y and z. The transform position is a struct
            // copy, so it has to be assigned back.
            int offset = 30;
            Vector3 pos = gl.GetGO("GameScale").transform.position;
            pos.x = offset; 
            gl.GetGO("GameScale").transform.position = pos;
            // MenuMatch3 must be present in the scene. ConfigMatch3 is attached to it, and Unity
            // runs that component's Awake at this point.
            GameObject menuMatch3 = GameObject.Find("MenuMatch3");
            menuMatch3.AddComponent ("ConfigMatch3");

            // Defaults that apply only when Cont reports the key missing. A value registered
            // earlier, for example a chosen level number, is kept.
            if(!gl.Cont("BlocksRequired")) gl.Reg ("BlocksRequired", true);
            if(!gl.Cont("LevelNumber")) gl.Reg ("LevelNumber", 1);

            // The sound batches run one after another. Each one spreads its own work over several
            // frames.
            yield return StartCoroutine(RegSoundGamePlay());
            yield return StartCoroutine(RegSoundMagicDevices());
            yield return StartCoroutine(RegSoundHiddenObjects());

            // The flag turns true only after every registration above, including all sounds, has
            // completed.
            GlSingleton.I().ReReg ("GamePlayLoaded", true);
        }

        /// <summary>
        /// Registers the general gameplay sounds through SoundUtils, looked up from the registry on
        /// every call. The three yields spread the calls over four frames.
        /// </summary>
        public IEnumerator RegSoundGamePlay() 
        {
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("PieceExplode", 0.9f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Block1Explode", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Block2Crack", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Block2Explode", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Block3Crack", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Block3Explode", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("BlockIceExplode", 0.8f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("PieceDrop", 0.2f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("RocketLaunch", 0.9f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MassLaunch", 1.0f, 0);

            // Frame break between batches of registrations.
            yield return null;

            //Magic Devices
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Lightning", 0.8f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Bomb", 0.9f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Rainbow", 0.8f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("IceWave", 0.7f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("PuzzleFly", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("CardInPlace", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("PuzzleInPlace", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("ButterflyHint", 1.0f, 0);


            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("CofferOpen", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("CofferClose", 1.0f, 0);

            // Second frame break. The arcade and level-flow sounds follow on the next frame.
            yield return null;
            
            //for Arcade
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("CoinFly", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("CoinDrop", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("ArtifactFly", 1.0f, 0);
            
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("NewIce", 0.5f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("LevelCompleted", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("FXDingShort", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("FXPayDesk", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("TimeToTimeBonus", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("IceDefenseSet", 0.7f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("IceDefenseExplode", 1.0f, 0);

            // Last frame break. The remaining level-flow and timer sounds are registered on the
            // following frame.
            yield return null;

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("ReadyGo", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("LevelTaskCompleted", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("No", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("CastleAppearance", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Outro_ArtifactsFly", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Firework01", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Firework02", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("Card_StartUnion", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("TimeAlarm", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("TimeIsUp", 1.0f, 0);

        }

        /// <summary>
        /// Registers the sounds for the numbered magic devices in three batches, one frame apart.
        /// Not every device has every sound: some register only a Take sound, others an Enable or
        /// Fon sound as well.
        /// </summary>
        public IEnumerator RegSoundMagicDevices() 
        {
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD1Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD1Fon", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD1Shot", 0.7f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD1Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).
                RegSoundElement("MD2Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD2Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD3Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD3Fon", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD3Take", 1.0f, 0);

            // Frame break between magic device batches.
            yield return null;

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD4Fon", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD4Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD5Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD5Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD6Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD6Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD7Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD7Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD8Take", 1.0f, 0);

            // Final frame break. MDFly, shared by all devices, is registered in this last batch.
            yield return null;

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD9Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD9Fon", 0.9f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD9Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD10Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD10Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD11Take", 1.0f, 0);

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD12Enable", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MD12Take", 1.0f, 0);


            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("MDFly", 0.5f, 0);
        }

        /// <summary>
        /// Registers the hidden-object sounds in three batches, one frame apart. Note1 to Note4
        /// share a single numeric prefix.
        /// </summary>
        public IEnumerator RegSoundHiddenObjects() 
        {
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("01_HO_Crow", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("02_HO_Card", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("03_HO_Mirror", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("04_HO_Light", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("04_HO_Mirror", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("04_HO_Ring", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("06_HO_Broom", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("07_HO_Bat", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("09_HO_Fire", 1.0f, 0);

            // Frame break between hidden-object batches.
            yield return null;

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("10_HO_Bottle", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("12_HO_Cat", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("14_HO_Book", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("17_HO_Tomahawk", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("19_HO_Rune", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("20_HO_Daemons", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("22_HO_Snake", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("23_HO_Parrot", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("28_HO_Owl", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("34_HO_Gold", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("38_HO_Boomerang", 1.0f, 0);

            // Final frame break before the last hidden-object batch.
            yield return null;

            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("39_HO_Flower", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("40_HO_Chameleon", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("43_HO_Note1", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("43_HO_Note2", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("43_HO_Note3", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("43_HO_Note4", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("45_HO_Bee", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("52_HO_Ladybug", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("58_HO_Frog", 1.0f, 0);
            ((SoundUtils)GlSingleton.I().Get("SoundUtils")).RegSoundElement("68_HO_Key", 1.0f, 0);
        }

        /// <summary>
        /// A new CheckCheats coroutine is started every frame. The checkCheats flag keeps them from
        /// acting at the same time.
        /// </summary>
        public void Update()
        {
            StartCoroutine(CheckCheats());
        }
        /// <summary>
        /// Runs synchronously up to its first yield. When no cheat key is pressed, it sets the flag
        /// and clears it within the same frame. When a toggle fires, the flag stays set through the
        /// one-second wait, so holding the keys toggles at most once per second.
        /// </summary>
        public IEnumerator CheckCheats()
        {
            if(!checkCheats)
            {
                checkCheats = true;
                // Both modifier keys must be held. The bitwise & evaluates both GetKey calls,
                // which gives the same result for these bools.
                if(Input.GetKey(KeyCode.LeftControl) & Input.GetKey(KeyCode.LeftAlt))
                {
                    // Ctrl+Alt+Backspace asks for mode 1 and Ctrl+Alt+` asks for mode 2. Backspace
                    // is checked first, so if both keys go down in one frame, mode 1 wins.
                    if(Input.GetKeyDown(KeyCode.Backspace))
                    {
                        EnableCheats(1);
                        yield return new WaitForSeconds(1.0f);
                    }
                    else
                    {
                        if(Input.GetKeyDown("`"))
                        {
                            EnableCheats(2);
                            yield return new WaitForSeconds(1.0f);
                        }
                    }
                }
                checkCheats = false;
            }
        }

        /// <summary>
        /// Toggles between normal play and a cheat mode. When CheatMode is 0, it enters the
        /// requested mode (1 = cheats with game time running, 2 = edit mode with time stopped).
        /// When CheatMode is nonzero, either chord turns it off and chmode is ignored. Example: in
        /// edit mode, pressing Ctrl+Alt+Backspace also returns to normal play.
        /// </summary>
        public void EnableCheats(int chmode)
        {
            GameObject menu = null;
            GraphicUtils gu = (GraphicUtils)GlSingleton.I().Get("GraphicUtils");
            int selectedTab = 0;
            EditMenu em = null;
            ElementBrush eb  = null;

            // Entering a mode adds a fresh EditMenu to the Menu object. The leaving branch removes
            // it again, so there is at most one EditMenu per cycle.
            if(GlSingleton.I().GetInt("CheatMode") == 0)
            {
                menu = GlSingleton.I().GetGO("Menu");
                em = (EditMenu) menu.AddComponent("EditMenu");
                // Each field is copied only when its registry key exists. Otherwise the EditMenu
                // keeps its own default.
                if(GlSingleton.I().Cont("LevelFileName")) em.filename = GlSingleton.I().GetString("LevelFileName");
                if(GlSingleton.I().Cont("CurrentGamePlay")) em.currentGP = GlSingleton.I().GetInt("CurrentGamePlay");
                if(GlSingleton.I().Cont("BackgroundManager")) 
                    em.filenameBack = 
                        (GlSingleton.I().Get("BackgroundManager") as BackgroundManager).GetActive();
                if(GlSingleton.I().Cont("BackgroundMusicPlayer")) 
                    em.filenameMusic = 
                        (GlSingleton.I().Get("BackgroundMusicPlayer") as BackgroundMusicPlayer).musName;
                
                // Edit mode stops the game and timer and calls ChangeRes with true as its middle
                // argument. Mode 1 keeps the game running and passes false.
                if(chmode == 2)
                {
                    Msg.Call("GameModeOff");
                    Msg.Call("TimeStop");
                    Msg.Call("EditModeOn");
                    gu.StartCoroutine(
                        gu.ChangeRes(
                                GlSingleton.I().GetConfigBoolean("FullScreen"), 
                                true, 
                                GlSingleton.I().GetConfigBoolean("AsDesk")
                            ));
                    if(Stat.isLog) Debug.Log("Edit mode enabled");
                }
                else
                {
                    // Any current element brush object is removed before play resumes. The Unity
                    // object test also skips a brush that has already been destroyed.
                    eb = (ElementBrush) GlSingleton.I().GetElementBrush();
                    if(eb) Object.Destroy(eb.gameObject);
                    Msg.Call("GameModeOn");
                    Msg.Call("TimeStart");
                    Msg.Call("EditModeOff");
                    gu.StartCoroutine(
                        gu.ChangeRes(
                                GlSingleton.I().GetConfigBoolean("FullScreen"), 
                                false, 
                                GlSingleton.I().GetConfigBoolean("AsDesk")
                            ));
                    if(Stat.isLog) Debug.Log("Cheats enabled");
                }

                // CheatMode is written before ShowTab, so the redrawn tab and any EditCheatOn
                // listener see the new mode.
                GlSingleton.I().Set("CheatMode", chmode);
                // Calls ShowTab again with the tab that was already selected and the SelectedLevel
                // value.
                selectedTab = 
                    (GlSingleton.I().Get("ConfigArcade") as ConfigArcade).selectedtab;
                (GlSingleton.I().Get("ConfigArcade") as ConfigArcade).ShowTab(
                    selectedTab, GlSingleton.I().GetInt("SelectedLevel"));
                Msg.Call ("EditCheatOn");
            }
            else
            {
                // Leaving either mode undoes both setups: it removes the brush, calls ChangeRes
                // with false and destroys the EditMenu added on entry.
                eb = (ElementBrush) GlSingleton.I().GetElementBrush();
                if(eb) Object.Destroy(eb.gameObject);
                gu.StartCoroutine(
                    gu.ChangeRes(
                            GlSingleton.I().GetConfigBoolean("FullScreen"), 
                            false, 
                            GlSingleton.I().GetConfigBoolean("AsDesk")
                        ));
                menu = GlSingleton.I().GetGO("Menu");
                em = (EditMenu) menu.GetComponent("EditMenu");
                Destroy(em);
                Msg.Call("GameModeOn");
                Msg.Call("TimeStart");
                Msg.Call("EditModeOff");
                // Reads CheatMode before it is reset to 0 below, so the log names the mode being
                // left.
                if(GlSingleton.I().GetInt("CheatMode") == 2)
                {
                    if(Stat.isLog) Debug.Log("Edit mode disabled");
                }
                else
                {
                    if(Stat.isLog) Debug.Log("Cheats disabled");
                }

                // Resetting to 0 means the next chord enters a mode again.
                GlSingleton.I().Set("CheatMode", 0);
                selectedTab = 
                    (GlSingleton.I().Get("ConfigArcade") as ConfigArcade).selectedtab;
                (GlSingleton.I().Get("ConfigArcade") as ConfigArcade).ShowTab(
                    selectedTab, GlSingleton.I().GetInt("SelectedLevel"));
                Msg.Call ("EditCheatOff");
            }
            // Sent on every toggle, whichever way it goes.
            Msg.Call ("LockArcade");
        }

    /// <summary>
    /// Handler for the AddScore message. It adds the same amount to the current level score and to
    /// the running total for the active game type. Example: with GameType "Arcade", level score
    /// 100, TotalScoreArcade 500 and val 50, the results are 150 and 550.
    /// </summary>
    public void AddScore(object val) 
    {
        // Unboxing needs a boxed int. Any other boxed type, or null, throws here.
        int value = (int)val;
        int newlScore = 
            GlSingleton.I().Player ().GetLevelScore (GlSingleton.I().GetString ("GameType")) + value;
        int newtScore = GlSingleton.I ().GetInt (
            "TotalScore"+GlSingleton.I().GetString ("GameType")) + value;

        GlSingleton.I().Player ().SetLevelScore(GlSingleton.I().GetString ("GameType"), newlScore); 
        GlSingleton.I ().ReReg ("TotalScore"+GlSingleton.I().GetString ("GameType"), newtScore); 
    }

    /// <summary>
    /// Handler for WaitAndDropMagicDevice. The drop runs in a coroutine so it can be deferred.
    /// </summary>
    public void WaitAndDropMagicDevice()
    {
        StartCoroutine(DoWaitAndDropMagicDevice());
    }

   /// <summary>
   /// Waits one frame, then sends DropMagicDevice. Listeners therefore get the message on the frame
   /// after the request, not within the sender's call.
   /// </summary>
   public IEnumerator DoWaitAndDropMagicDevice()
    {
        yield return null;
        Msg.Call("DropMagicDevice");
    }
    }
