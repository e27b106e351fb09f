/*
 * Runs one hidden-object level: it loads a scene prefab under an anchor, finds its numbered target
 * objects, plays a configurable effect as each target is found, and closes the level when none
 * remain. Awake and Start fetch the anchor, the console controls and the hint components, and
 * LoadText waits for the shared text table. UpdateFromLoad sets the scene fields and calls Init,
 * which instantiates the prefab and hands it to FillStruct to collect targets and give them
 * colliders and click handlers. ObjectFound handles a found target: it removes the collider,
 * lowers the counter, starts the score ticks and runs the case chosen by typeEffect. On the last
 * target it fades the console and asks for the relax screen. Active shows or hides the whole area,
 * and the AddScore and TenHiddenTips messages reach this component only while it is enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;
//
// Tenth level (hidden area)

[System.Serializable]
public class TenHiddenArea : MonoBehaviour {
/// <summary>
/// Set in Awake. Active slides it along x and toggles it with all children, and Init parents each
/// level prefab under it, so the level shows and hides with it.
/// </summary>
private GameObject anch;		// начало экранной области
// console
private GameObject goConsole;	// M_Cons_10
private GameObject goMenu;		// M_Cons_10/Button_Menu
private GameObject goHelp;		// M_Cons_10/Button_Quest
private GameObject goHint;	// M_Cons_10/Button_Hint
private GameObject goHintBorder;// M_Cons_10/Border_Hint
private GameObject goCoin;	// M_Cons_10/Coin - подсказка-монета
private GameObject goDone;		// done
private GameObject bDone;		// кнопка done
private Button_DoneResult bDoneRes;
/// <summary>
/// Added to the coin object in Start.
/// </summary>
public ConsoleCoin	coinManager;// управление монетой-подсказкой

private GameObject textScore;
	public int num;									// номер сцены
	public string sceneName;						// название сцены
	public string objectName;						// название объекта
	public int typeEffect;							// показывается после нажатия на объект
	/// <summary>
	/// Effect parameters copied in UpdateFromLoad. Which keys ObjectFound reads (Sound, Sprite,
	/// Anim, Particles, Doubler, Scale, Time, Fade, RotateY and others) depends on typeEffect.
	/// </summary>
	public Hashtable hashEffect;
	public GameObject star;							// Звездная вспышка
	private GameObject goInstance;					// GameObject инстанс предметной области сцены
	/// <summary>
	/// Every Transform under the level instance, inactive ones included. Index 0 is the instance
	/// root, which is why every name search here starts at 1.
	/// </summary>
	private Component[] goall;
	/// <summary>
	/// Targets in the order of their numeric suffix. There are ten fixed slots, so an eleventh
	/// consecutive match in FillStruct would index past the end.
	/// </summary>
	private Component[] go10;						// объекты для поиска
	/// <summary>
	/// Set by FillStruct to the number of targets and lowered by ObjectFound. Zero means all are
	/// found, and UpdateText shows the current value.
	/// </summary>
	private int count;								// счетчик объектов в сцене
// текст задания
private GameObject goMission;	// M_Cons_10/Text_Mission
/// <summary>
/// Stays null until LoadText sees "Texts" in the global store. UpdateText reads it, so it must not
/// run earlier.
/// </summary>
private Hashtable texts;		// хэш с текстами
// отображение номера уровня
private GameObject	goLevelNum;	// M_Cons_10/Text_Coins2 + number
// сообщения
private Hashtable tipsmsg = new Hashtable() {
					{ 2, 5 },{ 4, 9 },{ 6, 11 },{ 8, 13 },{ 10, 14 },
					{ 13, 17 },{ 17, 21 },{ 19, 22 },{ 21, 23 },{ 25, 25 },
					{ 29, 29 },{ 31, 30 },{ 33, 31 },{ 35, 32 },{ 39, 34 },
					{ 43, 38 },{ 45, 39 },{ 47, 40 },{ 49, 41 },{ 51, 42 },
					{ 55, 44 },{ 59, 48 },{ 61, 49 },{ 63, 50 },{ 65, 51 },
					{ 67, 52 },{ 71, 54 },{ 75, 58 },{ 77, 59 },{ 79, 60 },
					{ 81, 61 },{ 83, 62 },{ 87, 64 },{ 91, 67 },{ 93, 68 },
					{ 95, 69 },{ 97, 70 },{ 99, 71 },{ 103, 73 },{ 107, 76 },
					{ 109, 77 },{ 111, 78 },{ 113, 79 },{ 115, 80 },{ 119, 82 },
					{ 123, 85 },{ 125, 86 },{ 127, 87 },{ 129, 88 },{ 131, 89 },
					{ 135, 91 },{ 139, 94 },{ 141, 95 },{ 143, 96 },{ 145, 97 },
					{ 147, 98 },{ 151, 100 },{ 155, 103 },{ 157, 104 },{ 159, 105 },
					{ 161, 106 },{ 163, 107 },{ 167, 109 },{ 171, 112 },{ 173, 113 },
					{ 175, 114 },{ 177, 115 },{ 179, 116 }
																};	

	/// <summary>
	/// Runs before Start, so the anchor and the star prefab are ready for Active and DoSpiral.
	/// </summary>
	public void Awake() {
		anch = GlSingleton.I().GetGO("TenAnchor");
		
		// эффект, запускаемый кликом по объекту
		star = (GameObject)Resources.Load("Effect/FX_GeneralParticles01_prefab");
	}

/// <summary>
/// Looks up the console pieces by path under M_Cons_10. A missing child leaves null for the calls
/// that follow it.
/// </summary>
public void Start() {
	// console
	goConsole = GameObject.Find("M_Cons_10");
	textScore = GameObject.Find("M_Cons_10/TextScore");
	
	goMenu = GameObject.Find("M_Cons_10/Button_Menu");
	MenuElement.SetButton(goMenu, "Button_Abort");
	goHelp = GameObject.Find("M_Cons_10/Button_Quest");
	MenuElement.SetButton(goHelp, "Button_Help");

	GameObject goText = GameObject.Find("M_Cons_10/Text_Coins");
	// Creates the level-number text that Active later fills with LevelNumber.
	goLevelNum = GlSingleton.I().CreateLevelNum(goConsole, goText);
	
	goHint = GameObject.Find("M_Cons_10/Button_Hint");
	MenuElement.SetButton(goHint, "Button_Hint");
	goHintBorder = GameObject.Find("M_Cons_10/Border_Hint");
	// Gives the hint border a collider so it has a physical shape like the targets.
	goHintBorder.AddComponent(typeof(MeshCollider));

	// монета-подсказка
	goCoin = GameObject.Find("M_Cons_10/Coin");
	goCoin.AddComponent(typeof(Button_CoinMouseOver));
	coinManager = (ConsoleCoin)goCoin.AddComponent(typeof(ConsoleCoin));
	
	// Any existing SwingMD is told to run its Destruct coroutine before a fresh one is added, so
	// the hint button always carries a newly configured instance. FillStruct repeats this with
	// energyID 100.
	SwingMD gs = (SwingMD)goHint.GetComponent("SwingMD");
	if(gs)
		gs.StartCoroutine_Auto(gs.Destruct());
	gs = (SwingMD)goHint.AddComponent("SwingMD");
	gs.energyID = ChargeDevice.GetCoinEnergyID("Story");
	
	// Same replacement for the coin's ChargeDevice. Its charge visuals start for "Story" here,
	// while Active later uses the current GameType.
	ChargeDevice gc = (ChargeDevice)goCoin.GetComponent("ChargeDevice");
	if(gc)
		gc.Destruct();
	gc = (ChargeDevice)goCoin.AddComponent("ChargeDevice");
	gc.StartCoroutine_Auto(gc.SetCoinVisualCharge("Story"));
		
	// инициализация текста задания
	goMission = GameObject.Find("TenAnchor/Text_Mission");
	
	// Starts a poll that fills texts. FillStruct calls UpdateText, so a level should not be loaded
	// before this finishes.
	StartCoroutine_Auto(LoadText());
} // Start

public void OnEnable() {
	// Registered here and removed in OnDisable, so messages arrive only while the component is
	// enabled.
	Msg.AddListener("AddScore", new MsgDelegate1(AddScore));
	Msg.AddListener("TenHiddenTips", new MsgDelegate(TenHiddenTips));
}
	
public void OnDisable() {
	Msg.RemoveListener("AddScore", new MsgDelegate1(AddScore));
	Msg.RemoveListener("TenHiddenTips", new MsgDelegate(TenHiddenTips));
}

/// <summary>
/// Ignores val. It only reads the stored total for the current GameType, e.g. key "TotalScore" plus
/// that type, and shows it in textScore.
/// </summary>
public void AddScore(object val) {
	int score = GlSingleton.I().GetInt("TotalScore"+GlSingleton.I().GetString("GameType"));
	GlSingleton.I().SetText(textScore, Convert.ToString(score));	
}
	
/// <summary>
/// Sends cnt/10 messages of 10, one every 0.1 s. ObjectFound passes 30, which gives 3 messages over
/// about 0.3 s. Any remainder below 10 is dropped, so 35 would also give 3.
/// </summary>
public IEnumerator ScoreCounter(int cnt) {
	int max = cnt/10;
	for (int c = 0; c < max; c++) {
		Msg.Call("AddScore", 10);
		yield return new WaitForSeconds(0.1f);
	}
} // ScoreCounter

/// <summary>
/// Shows the area when enable is true and hides it otherwise. It refreshes the level number, moves
/// the anchor, toggles the hierarchy, replaces the coin's ChargeDevice, and on show raises the tips
/// after a second.
/// </summary>
public IEnumerator Active(bool enable) {
	if(enable)
		if(GlSingleton.I().Cont("LevelNumber")) {
			string levelNum = System.Convert.ToString(GlSingleton.I().GetInt("LevelNumber"));
			GlSingleton.I().SetText(goLevelNum, levelNum);
		}
	// переместить ГО на сцену или убрать с нее
	float dx;
	// Local x of the anchor: 5 when shown, 45 when hidden.
	if(enable)
		dx = 5;
	else
		dx = 45;

	Vector3 pos = anch.transform.localPosition;
	pos.x = dx;
	anch.transform.localPosition = pos;
	
	// Also switches the level instance and its targets on or off, since they are children of the
	// anchor.
	anch.SetActiveRecursively(enable);
	
	// The coin's charge device is rebuilt only when the coin is active after the toggle above.
	if(goCoin.active) {
		ChargeDevice gc = (ChargeDevice)goCoin.GetComponent("ChargeDevice");
		if(gc)
			gc.Destruct();
		gc = (ChargeDevice)goCoin.AddComponent("ChargeDevice");
		while((!GlSingleton.I().Cont("GameType")) && GlSingleton.I().GetString("GameType") == String.Empty) {
			yield return new WaitForSeconds(0.01f);
		}

		// Charges the coin for the current GameType rather than the "Story" value used in Start.
		gc.StartCoroutine_Auto(gc.SetCoinVisualCharge(GlSingleton.I().GetString("GameType")));
	}
		
	if(enable) {
		// Gives the area a second on screen before any tip appears.
		yield return new WaitForSeconds(1);
		Msg.Call("TenHiddenTips");
	}
} // Active

/// <summary>
/// Sends the story event and hides the relax screen, waits half a second, then hides the area
/// through Active(false).
/// </summary>
public IEnumerator Done() {
	Msg.Call("PlayStoryEvent", true, true);
	Msg.Call("HideRelax");
	// полет карты
	yield return new WaitForSeconds(0.5f);
	
	StartCoroutine_Auto(Active(false));
} // Done
		
/// <summary>
/// Levels missing from tipsmsg show nothing. For example, level 4 sends ShowTips with 9 and level 3
/// sends nothing.
/// </summary>
public void TenHiddenTips() {
	int level = GlSingleton.I().GetInt("LevelNumber");
	if(tipsmsg.Contains(level))
		Msg.Call("ShowTips", tipsmsg[level]);
}
// ---------------------------------------------------------------	
// инициализация предметной области сцены для уровня n
// ---------------------------------------------------------------     		
public void Init(int n) {
	// The previous level's instance is destroyed first, so only one level prefab lives under the
	// anchor.
	if(goInstance) // предыдущий уровень в памяти
		Destroy(goInstance);

	// загрузить
	string fname = "TenHidden/" + n.ToString("D2") + "_HO_" + sceneName + "_prefab";
	// With no scene name nothing is loaded and the old targets are already destroyed. The path
	// comes from the two-digit number, e.g. n = 3 with scene "Crow" gives
	// "TenHidden/03_HO_Crow_prefab".
	if(sceneName !=string.Empty) {
		goInstance = (GameObject)Instantiate(Resources.Load(fname));
		if(goInstance) {
			// Moves the instance to the anchor's world position, parents it, then pushes it 5
			// units along local z.
			goInstance.transform.position = anch.transform.position;
			goInstance.transform.parent = anch.transform;
			Vector3 pos = goInstance.transform.localPosition;
			pos.z += 5;
			goInstance.transform.localPosition = pos;
			// Runs only when an instance exists, because FillStruct walks its children.
			FillStruct();
		}
	}
}
// ---------------------------------------------------------------	
// отдать для сохранения
// ---------------------------------------------------------------     		
	public Hashtable GetForSave() {
		return null;
	} // GetForSave
// ---------------------------------------------------------------	
// обновить из сохраненного файла
// ---------------------------------------------------------------     	
	public void UpdateFromLoad(Hashtable hash) {
		// Copies only the known keys and ignores any others. Number and Type must be boxed ints. A
		// missing key keeps the old field value, so Init may load with a previous num.
		foreach(string strKey in hash.Keys) {
			switch(strKey) {
				case "Number":
					num = (int) hash[strKey];
					break;
				case "Name":
					sceneName = (string) hash[strKey];
					break;
				case "Object":
					objectName = (string) hash[strKey];
					break;
				case "Type":
					typeEffect = (int) hash[strKey];
					break;
				case "Effect":
					// Reuses or creates hashEffect and copies the entries across, so later changes
					// to the loaded table do not reach it.
					if(hashEffect != null)	
						hashEffect.Clear();
					else
						hashEffect = new Hashtable();
					foreach(string  key in (hash["Effect"] as Hashtable).Keys)
						hashEffect.Add(key, (hash["Effect"] as Hashtable)[key]);
					break;
			} // switch key
		} // for
			
		// Runs after all keys are applied, because Init and FillStruct use num, sceneName and
		// objectName.
		Init(num);
	} // UpdateFromLoad
// ---------------------------------------------------------------	
// дать объекту коллайдер и реагирование на клики
// ---------------------------------------------------------------     		
	public void AddColliderClick(GameObject go) {
		// The collider and TenClick are added only when missing, so repeated calls do not stack
		// them. RandomParticles, for num 5, is added on every call.
		MeshCollider mc = (MeshCollider)go.GetComponent("MeshCollider");
		if(!mc)
			go.AddComponent("MeshCollider");
		TenClick tc = (TenClick)go.GetComponent("TenClick");
		if(!tc)
			go.AddComponent("TenClick");
			
		// check
		if(num == 5)
			go.AddComponent("RandomParticles");
	} // AddColliderClick
// ---------------------------------------------------------------
// перемешать объекты и заполнить массив GameObject-ов
// ---------------------------------------------------------------     
public void FillStruct() {
	// Builds go10 and count, hides every non-target mesh, refreshes the mission text and resets
	// both hint components.
	MeshRenderer mr = null;
	string name = null;

	// берем все ГО
	goall = goInstance.GetComponentsInChildren(typeof(Transform), true);
	go10 = new Component[10];
	count = 0;
	for(int cnt = 1; cnt < goall.Length; cnt++) {
		// Builds the name of the next expected target. With num 7, objectName "Key" and count 0 it
		// is "07_Key_01". Targets must appear in hierarchy order: one met before its predecessor
		// is not matched and gets its renderer turned off instead.
		name = num.ToString("D2") + "_" + objectName + "_" + (count+1).ToString("D2");
		if(goall[cnt].gameObject.name == name) {
			go10[count] = goall[cnt];
			AddColliderClick(go10[count].gameObject);
			count++;
		}
		else {
		// + делаем полоски на заднем фоне прозрачными
			mr = (MeshRenderer)goall[cnt].gameObject.GetComponent(typeof(MeshRenderer));
			if(mr)
				mr.enabled = false;
		}
	} // for
	
	// UpdateText needs texts, which LoadText fills after Start.
	UpdateText();
	
	// подсказка-кнопка
	SwingMD gs = (SwingMD)goHint.GetComponent("SwingMD");
	if(gs)
		gs.StartCoroutine_Auto(gs.Destruct());
	gs = (SwingMD)goHint.AddComponent("SwingMD");
	// Replaces the SwingMD made in Start, now with energyID 100.
	gs.energyID = 100;
	
	// подсказка-бордюр
	ChargeDevice gc = (ChargeDevice)goHintBorder.GetComponent("ChargeDevice");
	if(gc)
		gc.Destruct();
	// A fresh ChargeDevice is set up on the hint border, and every field is assigned before the
	// next frame.
	gc = (ChargeDevice)goHintBorder.AddComponent("ChargeDevice");
	gc.energyID = 100;
	gc.maxCount = 30;
	gc.minOffs = 0.29f;
	gc.maxOffs = 0.15f * -1;
	gc.lineOffs = 0.05f;
	gc.timeCharge = true;
	gc.noSound = true;
	
	// спрятать подсказку
	Msg.Call("SetMaxCharge", 100);
} // FillStruct
// ---------------------------------------------------------------
// звездная вспышка на месте объекта
// ---------------------------------------------------------------
public IEnumerator DoSpiral(GameObject go) {
	// The flash uses the object's position, rotation and parent, then moves 1 unit back along
	// local z.
	GameObject goStar = (GameObject)Instantiate(star, go.transform.position, go.transform.rotation);
	goStar.tag = "nomerge";
	goStar.transform.parent = go.transform.parent;
	Vector3 pos = goStar.transform.localPosition;
	pos.z -= 1;
	goStar.transform.localPosition = pos;
	
	GameObject goAnim = goStar.transform.Find("Anim").gameObject;
	// The animation plays at a fifth of its speed. The fade starts after 0.3 s and the wait ends
	// when the animation stops.
	goAnim.animation["go"].speed = 0.2f;
	goAnim.animation.Play("go");
	yield return new WaitForSeconds(0.3f);
	
	iTween.fadeTo(goStar, new Hashtable() {{"time", 0.6f},
											{"alpha", 0}});
	while(goAnim.animation.isPlaying) {
		yield return new WaitForSeconds(0.1f);
	}
	// Tweens are stopped before Destroy so none keeps running on the removed flash.
	iTween.stop(goStar);
	Destroy(goStar);
} // DoSpiral
// ---------------------------------------------------------------
// объект найден: эффект, очки, конец уровня
// ---------------------------------------------------------------
public IEnumerator ObjectFound(GameObject go) {
	// Shared scratch variables for all effect cases. go2, flag and cnt are reused between steps,
	// so their values carry over inside a case.
	string[] strs = new string[4];
	int animNum = 0;
	GameObject goAnim = null;
	Component[] ages = null;
	GameObject goAnimObj = null;
	string particlesName = null;
	GameObject goPart = null;
	GameObject goLightning = null;
	GameObject flyingCopy = null;
	bool flag = false;
	int cnt = 0;
	int cnt2 = 0;
	float time = 0;
	string str1 = null;
	Transform parent = null;
	GameObject go2 = null;
	bool allFound = false;
	Vector3[] vs = new Vector3[3];
	Hashtable lights = new Hashtable();
	Vector3 pos;
	
	// The collider is removed first so the target cannot be clicked again. Destroy takes effect at
	// the end of the frame, so the loop waits until the collider reports gone.
	MeshCollider mc = (MeshCollider)go.GetComponent("MeshCollider");
	if(mc) {
		Destroy(mc);
		
		// подождать пока удалятся все MC
		yield return null;
		while(mc) {
			yield return new WaitForSeconds(0.1f);
		}
	}
	// Reaching zero marks the last find and sets ButtonsBusy before any effect runs.
	count--;
	if(count == 0) {
		allFound = true;
		GlSingleton.I().Set("ButtonsBusy", true);
	}
	UpdateText();
	// add score
	StartCoroutine_Auto(ScoreCounter(30));
	
	// Each case reads its own hashEffect keys. An unknown typeEffect skips straight to the
	// end-of-level check.
	switch(typeEffect) {
		case 1:	// анимация + 1 звук + 1 визуальный
			// - звук
			strs[0] = (string)hashEffect["Sound"];
			if (strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			// стенка исчезает
			iTween.scaleTo(go, new Hashtable() {{"time", 0.2f},
												{"scale", new Vector3(0.001f, 0.001f, 0.001f)}});
			// A short pause lets the shrink tween begin before the animation prefab appears.
			yield return new WaitForSeconds(0.02f);
			
			// Placed at the target, parented to the level instance and moved 1 unit along local z.
			goAnim = (GameObject)Instantiate(Resources.Load("TenHidden/AnimOb01_prefab"));
			goAnim.transform.position = go.transform.position;
			goAnim.transform.parent = goInstance.transform;
			pos = goAnim.transform.localPosition;
			pos.z += 1;
			goAnim.transform.localPosition = pos;
			// texture
			cnt = (int)hashEffect["Sprite"];
			if(cnt != 0) {
				MeshRenderer mr = (MeshRenderer)goAnim.GetComponentInChildren(typeof(MeshRenderer));
				if(mr)
					SetTex(mr.sharedMaterial, new Vector3(8, 8, cnt));
			}
			// start anim
			goAnim.animation.Play("go");
			// Polls every 0.02 s until the animation stops, then removes the instance.
			while(goAnim.animation.isPlaying) {
				yield return new WaitForSeconds(0.02f);
			}
			
			// destroy anim
			Destroy(goAnim);
			break;

		case 2:	// скриптовая анимация + 1 звук + 1 визуальный
			strs[0] = (string)hashEffect["Sound"];
			if (strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			// -- добавить экземпляр анимации
			animNum = (int)hashEffect["Anim"];
			if(animNum == 0)
				break;
			goAnimObj = (GameObject)Instantiate(Resources.Load("TenHidden/AnimOb"+animNum.ToString("D2")+"_prefab"));
			goAnimObj.transform.position = go.transform.position;
			goAnimObj.transform.parent = goInstance.transform;
			// Index 0 is the instance root, so ages[1] is its first descendant, which carries the
			// moving object.
			ages = goAnimObj.GetComponentsInChildren(typeof(Transform));
			goAnim = ages[1].gameObject;
			// The current parent is saved so the object can be put back after the animation.
			parent = go.transform.parent;
			if(hashEffect.Contains("RotateY")) {
				// flag is read again below to turn the doubler the same way.
				flag = (bool)hashEffect["RotateY"];
				if(flag)
					go.transform.Rotate(Vector3.up, 180, Space.Self);
			}
			if(hashEffect.Contains("Doubler")) {
				// The doubler name is the Doubler value plus the target's last two characters. For
				// example, "Twin" with target "07_Key_03" gives "Twin_03".
				str1 = hashEffect["Doubler"] + "_" + go.name.Substring(go.name.Length-2);
				for(cnt = 1; cnt < goall.Length; cnt++) {
					if(goall[cnt].gameObject.name == str1) {
						go2 = goall[cnt].gameObject;
						break;
					}
				}
				// With a doubler, the doubler rides the animation and the original is hidden.
				// Without one, the original rides it.
				if(go2) {
					parent = go2.transform.parent;
					go2.renderer.enabled = true;
					go2.transform.parent = goAnim.transform;
					if(flag)
						go2.transform.Rotate(Vector3.up, 180, Space.Self);
					go.renderer.enabled = false;
				}
				else
					go.transform.parent = goAnim.transform;
			}
			else
				go.transform.parent = goAnim.transform;
			
			// - particles
			particlesName = (string)hashEffect["Particles"];
			if(particlesName != null) {
				goPart = (GameObject)Instantiate(Resources.Load("Effect/"+particlesName+"_prefab"));
				// Particles follow whichever object rides the animation: 0.1 back on local z for
				// the doubler, 0.1 forward for the original.
				if(go2) {
					goPart.transform.position = go2.transform.position;
					goPart.transform.parent = go2.transform;
					pos = goPart.transform.localPosition;
					pos.z -= 0.1f;
					goPart.transform.localPosition = pos;
				}
				else {
					goPart.transform.position = go.transform.position;
					goPart.transform.parent = go.transform;
					pos = goPart.transform.localPosition;
					pos.z += 0.1f;
					goPart.transform.localPosition = pos;
				}
			}
			
			// The first Animation found under the instance decides when the wait ends.
			ages = goAnimObj.GetComponentsInChildren(typeof(Animation));
			goAnim = ages[0].gameObject;
			// start
			goAnim.animation.Play("go");
			while(goAnim.animation.isPlaying) {
				yield return new WaitForSeconds(0.02f);
			}
			
			// Returns the moved object to its saved parent before the animation instance is
			// destroyed, so it survives.
			if(go2)
				go2.transform.parent = parent;
			else
				go.transform.parent = parent;
				
			// destroy
			Destroy(goPart);
			Destroy(goAnimObj);
			break;
			
		case 3:	// зеркало + 3 звука + 1 визуальный, в конце - огни и фигурки
			// Reads Sound1 to Sound3. They play at the start, after the mirror animation, and for
			// each light.
			for(cnt = 0; cnt < 3; cnt++)
				strs[cnt] = (string)hashEffect["Sound"+(cnt+1)];
			if (strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			// -- добавить экземпляр анимации
			animNum = (int)hashEffect["Anim"];
			if(animNum != 0) {
				goAnimObj = (GameObject)Instantiate(Resources.Load("TenHidden/AnimOb"+animNum.ToString("D2")+"_prefab"));
				goAnimObj.transform.position = go.transform.position;
				goAnimObj.transform.parent = goInstance.transform;
				pos = goAnimObj.transform.localPosition;
				pos.z += 0.1f;
				goAnimObj.transform.localPosition = pos;
				ages = goAnimObj.GetComponentsInChildren(typeof(Transform));
				goAnim = ages[1].gameObject;
				
				// зеркальный двойник
				str1 = "Mirror_" + go.name.Substring(go.name.Length-2);
				for(cnt = 1; cnt < goall.Length; cnt++) {
					if(goall[cnt].gameObject.name == str1) {
						go2 = goall[cnt].gameObject;
						break;
					}
				}
				// The twin jumps to the animated child and rides it, then its old parent is
				// restored.
				go2.transform.position = goAnim.transform.position;
				parent = go2.transform.parent;
				go2.transform.parent = goAnim.transform;
				go2.renderer.enabled = true;
				
				// - particles
				particlesName = (string)hashEffect["Particles"];
				if(particlesName != null) {
					goPart = (GameObject)Instantiate(Resources.Load("Effect/"+particlesName+"_prefab"));
					if(go2) {
						goPart.transform.position = go2.transform.position;
						goPart.transform.parent = go2.transform;
						pos = goPart.transform.localPosition;
						pos.z -= 0.1f;
						goPart.transform.localPosition = pos;
					}
				}
				// start
				goAnim.animation.Play("go");
				while(goAnim.animation.isPlaying) {
					yield return new WaitForSeconds(0.02f);
				}
				
				go2.transform.parent = parent;
				// destroy
				Destroy(goPart);
				Destroy(goAnimObj);
			}
			// sound
			if (strs[1] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go2, strs[1]+"Sound");
			
			// On the last find, Light_01 to Light_11 are lit one at a time, 0.5 s apart, and
			// stored by index in lights.
			if(allFound) {
				// зажечь огни
				for(cnt = 1; cnt < 12; cnt++) {
					str1 = "Light_" + cnt.ToString("D2");
					for(cnt2 = 1; cnt2 < goall.Length; cnt2++) {
						if(goall[cnt2].gameObject.name == str1) {
							go2 = goall[cnt2].gameObject;
							// - и запомнить
							lights.Add(cnt, goall[cnt2].gameObject);
							break;
						}
					}
					// Starts the light fully transparent and visible, then fades it to half alpha.
					QuickFade(go2);
					iTween.fadeTo(go2, new Hashtable() {{"time", 0.5f},
														{"alpha", 0.5f}});
					if (strs[2] != null)
						(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go2, strs[2]+"Sound");
					yield return new WaitForSeconds(0.5f);
				} // for
				
				// Per-idol values, one for each of the three idols, handed to DisperseIdol below.
				vs[0] = new Vector3(0.06124f, 0.30619872f*-1, 0f);
				vs[1] = new Vector3(0.030037f*-1, 0.1002088f, 0f);
				vs[2] = new Vector3(0.042461f*-1, 0.0070768f*-1, 0f);
				for(cnt = 0; cnt < 3; cnt++) {
					// Idols are looked up by path. A missing idol is skipped with no delay.
					go2 = GameObject.Find("Background_00_Crow/Idol"+(cnt+1).ToString("D2"));
					if(go2) {
						// All stored lights go to full alpha, then lightning strikes the idol,
						// then the lights fade out.
						for(cnt2 = 1; cnt2 < 12; cnt2++) {
							if((GameObject)lights[cnt2])
								iTween.fadeTo((GameObject)lights[cnt2], new Hashtable() {{"time", 1},
																						{"alpha", 1}});
						}
						yield return new WaitForSeconds(1);
						// молния
						goLightning = (GameObject)Instantiate(GlSingleton.I().GetGO("VerticalLightning3"), go2.transform.position, this.transform.rotation);
						pos = goLightning.transform.position;
						pos.z -= 0.5f;
						goLightning.transform.position = pos;
						(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go2, "LightningSound");
						
						for(cnt2 = 1; cnt2 < 12; cnt2++) {
							if((GameObject)lights[cnt2])
								iTween.fadeTo((GameObject)lights[cnt2], new Hashtable() {{"time", 0.5f},
																						{"alpha", 0}});
						}
						yield return new WaitForSeconds(0.5f);
						Destroy(goLightning);
						
						// распушить фигурку
						DisperseIdol.correction = vs[cnt];
						if(cnt == 0)
							DisperseIdol.pixelStep = 2;
						else
							DisperseIdol.pixelStep = 1;
						go2.AddComponent("DisperseIdol");
						(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go2, "Block2ExplodeSound");
						
						yield return new WaitForSeconds(1);
					}
				} // for
				// Holds two more seconds before the end-of-level fade.
				yield return new WaitForSeconds(2);
			}
			break;

		case 4:	// огонек объекта + 1 звук, в конце - огни и фигурки
			// Finds the light matching the target's suffix, e.g. "07_Key_04" gives "Light_04".
			str1 = "Light_" + go.name.Substring(go.name.Length-2);
			for(cnt = 1; cnt < goall.Length; cnt++) {
				if(goall[cnt].gameObject.name == str1) {
					go2 = goall[cnt].gameObject;
					break;
				}
			}
			if(go2) {
				QuickFade(go2);
				iTween.fadeTo(go2, new Hashtable() {{"time", 0.5f},
													{"alpha", 0.5f}});
				yield return new WaitForSeconds(0.2f);
				strs[0] = (string)hashEffect["Sound"];
				if (strs[0] != null)
					(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			}
			// Only the last find goes on to the effigy sequence.
			if(!allFound)
				break;
			
			vs[0] = new Vector3(0.02336f, 0.288102f*-1, 0f);
			vs[1] = new Vector3(0.0122392f*-1, 0.093808f, 0f);
			vs[2] = new Vector3(0.028553f*-1, 0.0734149f*-1, 0f);
			// собрать огни
			for(cnt2 = 1; cnt2 < 11; cnt2++) {
				str1 = "Light_" + cnt2.ToString("D2");
				for(cnt = 1; cnt < goall.Length; cnt++) {
					if(goall[cnt].gameObject.name == str1) {
						lights.Add(cnt2, goall[cnt].gameObject);
						break;
					}
				}
			}
			// Same sequence as case 3 for Effigy01 to Effigy03, with shorter pulses and pixelStep
			// 1 for all of them.
			for(cnt = 0; cnt < 3; cnt++) {
				go2 = GameObject.Find("Background_00_Crow/Effigy"+(cnt+1).ToString("D2"));
				if(go2) {
					for(cnt2 = 1; cnt2 < 11; cnt2++) {
						if((GameObject)lights[cnt2])
							iTween.fadeTo((GameObject)lights[cnt2], new Hashtable() {{"time", 0.5f},
																					{"alpha", 1}});
					}
					yield return new WaitForSeconds(0.5f);
					for(cnt2 = 1; cnt2 < 11; cnt2++) {
						if((GameObject)lights[cnt2])
							iTween.fadeTo((GameObject)lights[cnt2], new Hashtable() {{"time", 0.5f},
																					{"alpha", 0.5f}});
					}
					// молния
					goLightning = (GameObject)Instantiate(GlSingleton.I().GetGO("VerticalLightning3"), go2.transform.position, this.transform.rotation);
					pos = goLightning.transform.position;
					pos.z -= 0.5f;
					goLightning.transform.position = pos;
					(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go2, "LightningSound");
					yield return new WaitForSeconds(0.5f);
					Destroy(goLightning);
					
					// распушить фигурку
					DisperseIdol.correction = vs[cnt];
					DisperseIdol.pixelStep = 1;
					go2.AddComponent("DisperseIdol");
					(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go2, "Block2ExplodeSound");
					
					yield return new WaitForSeconds(1);
				}
			} // for
			yield return new WaitForSeconds(2);
			break;
			
		case 5:	// разлет копии + 1 звук
			// A copy of the target is turned 180° around y and passed to the Exploder from the
			// global store while the original shrinks away.
			Exploder exploder = (Exploder)GlSingleton.I().Get("Exploder");
			go2 = (GameObject)Instantiate(go);
			iTween.scaleTo(go, new Hashtable() {{"time", 0.2f},
												{"scale", new Vector3(0.001f, 0.001f, 0.001f)}});
			go2.transform.position = go.transform.position;
			go2.transform.Rotate(Vector3.up, 180);
			exploder.DuplicationCross(go2);
			
			strs[0] = (string)hashEffect["Sound"];
			if(strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			break;

		case 6:	// предэффект + эффект + 1 звук
			// ParticlesPrev is optional. When present, it plays with an explosion sound for half a
			// second before the main effect.
			str1 = (string)hashEffect["ParticlesPrev"];
			if(str1 != null) {
				go2 = (GameObject)Instantiate(Resources.Load("Effect/"+str1+"_prefab"));
				go2.transform.position = go.transform.position;
				// The object has no parent yet, so localPosition equals world position and the -1
				// is a world offset.
				pos = go2.transform.localPosition;
				pos.z -= 1;
				go2.transform.localPosition = pos;
				go2.transform.parent = goInstance.transform;

				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, "Block2ExplodeSound");
				yield return new WaitForSeconds(0.5f);
			}
			
			// The main particles are shifted 1 back in z and 0.2 up in y, then parented to the
			// level instance.
			particlesName = (string)hashEffect["Particles"];
			if(particlesName != null) {
				goPart = (GameObject)Instantiate(Resources.Load("Effect/"+particlesName+"_prefab"));
				goPart.transform.position = go.transform.position;
				pos = goPart.transform.localPosition;
				pos.z -= 1;
				goPart.transform.localPosition = pos;
				pos = goPart.transform.localPosition;
				pos.y += 0.2f;
				goPart.transform.localPosition = pos;
				goPart.transform.parent = goInstance.transform;
			}
			// - предмет исчезает
			strs[0] = (string)hashEffect["Sound"];
			if(strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			// The target shrinks only when Scale is present and true.
			if(hashEffect.Contains("Scale")) {
				flag = (bool)hashEffect["Scale"];
				if(flag) {
					iTween.scaleTo(go, new Hashtable() {{"time", 0.2f},
														{"scale", new Vector3(0.001f, 0.001f, 0.001f)}});
				}
			}
			// Time must be a boxed float. When it is nonzero, the effect waits that long and then
			// stops emitting, so Particles must also be set.
			if(hashEffect.Contains("Time")) {
				time = (float)hashEffect["Time"];
				if(time != 0) {
					yield return new WaitForSeconds(time);
					// - выключить эффект
					ParticleEmitter pe = (ParticleEmitter)goPart.GetComponent(typeof(ParticleEmitter));
					if(pe)
						pe.emit = false;
				}
			}
			break;
			
		case 7:	// эффект + 1 звук + двойник
			// Optional particles, then half a second before the doubler appears.
			particlesName = (string)hashEffect["Particles"];
			if(particlesName != null) {
				goPart = (GameObject)Instantiate(Resources.Load("Effect/"+particlesName+"_prefab"));
				goPart.transform.position = go.transform.position;
				pos = goPart.transform.localPosition;
				pos.z -= 1;
				goPart.transform.localPosition = pos;
				goPart.transform.parent = goInstance.transform;
				yield return new WaitForSeconds(0.5f);
			}
			// - найти двойник
			str1 = (string)hashEffect["Doubler"];
			str1 = str1 + "_" + go.name.Substring(go.name.Length-2);
			for(cnt = 1; cnt < goall.Length; cnt++) {
				if(goall[cnt].gameObject.name == str1) {
					go2 = goall[cnt].gameObject;
					break;
				}
			}
			// -- sound
			strs[0] = (string)hashEffect["Sound"];
			if (strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			
			// Cross-fade: the target fades out while the doubler starts fully transparent and
			// fades in over the same 0.5 s.
			if(hashEffect.Contains("Fade")) {
				flag = (bool)hashEffect["Fade"];
				if(flag) {
					// fade 1 (black)
					iTween.fadeTo(go, new Hashtable() {{"time", 0.5f},
													   {"alpha", 0}});
					// fade 2 (green)
					QuickFade(go2);
					iTween.fadeTo(go2, new Hashtable() {{"time", 0.5f},
														{"alpha", 1}});
				} // fade
			} // contains fade
			
			// The target shrinks over 0.5 s. After 0.2 s the doubler is shown at a tiny scale and
			// grows to full size in 0.2 s.
			if(hashEffect.Contains("Scale")) {
				flag = (bool)hashEffect["Scale"];
				if(flag) {
					iTween.scaleTo(go, new Hashtable() {{"time", 0.5f},
														{"scale", new Vector3(0.001f, 0.001f, 0.001f)}});
					//  скрыть
					yield return new WaitForSeconds(0.2f);
					// показать второй вариант
					go2.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
					go2.renderer.enabled = true;
					iTween.scaleTo(go2, new Hashtable() {{"time", 0.2f},
														 {"scale", Vector3.one}});
				} // scale
			} // contains scale
			break;

		case 8:	// двойник летит к монете + 1 звук + 1 визуальный
			strs[0] = (string)hashEffect["Sound"];
			if (strs[0] != null)
				(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[0]+"Sound");
			str1 = (string)hashEffect["Doubler"];
			str1 = str1 + "_" + go.name.Substring(go.name.Length-2);
			for(cnt = 1; cnt < goall.Length; cnt++) {
				if(goall[cnt].gameObject.name == str1) {
					go2 = goall[cnt].gameObject;
					break;
				}
			}
			// The flying copy is made from the doubler when one exists, otherwise from the target.
			// In both cases the target is hidden.
			if(go2)
				flyingCopy = (GameObject)Instantiate(go2, go2.transform.position, go2.transform.rotation);
			else
				flyingCopy = (GameObject)Instantiate(go, go.transform.position, go.transform.rotation);
				
			flyingCopy.transform.parent = go.transform.parent;
			flyingCopy.renderer.enabled = true;
			go.renderer.enabled = false;
			pos = flyingCopy.transform.position;
			// The copy is placed one unit below the coin's z.
			pos.z = goCoin.transform.position.z - 1;
			flyingCopy.transform.position = pos;
			
			// - частицы
			particlesName = (string)hashEffect["Particles"];
			if(particlesName != null) {
				goPart = (GameObject)Instantiate(Resources.Load("Effect/"+particlesName+"_prefab"));
				goPart.transform.position = flyingCopy.transform.position;
				goPart.transform.parent = flyingCopy.transform;
				pos = goPart.transform.localPosition;
				pos.z -= 0.1f;
				goPart.transform.localPosition = pos;
			}
			
			// FlyCoin is set to target the coin and started. This case does not wait for the
			// flight.
			FlyCoin fc = (FlyCoin)flyingCopy.AddComponent("FlyCoin");
			fc.cointype = 1;
			fc.targ = goCoin;
			fc.StartCoroutine_Auto(fc.Do());
			break;

		case 9:	// скриптовая анимация + 1 звук из 4 + 1 визуальный + двойник
			// Reads Sound1 to Sound4. The target's suffix modulo 4 picks one: "_06" gives 2, so
			// Sound3 plays.
			for(cnt = 0; cnt < 4; cnt++)
				strs[cnt] = (string)hashEffect["Sound"+(cnt+1)];
			str1 = go.name.Substring(go.name.Length-2);
			cnt = Convert.ToInt16(str1);
			cnt %= 4;
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(go, strs[cnt]+"Sound");
			// -- добавить экземпляр анимации
			animNum = (int)hashEffect["Anim"];
			if(animNum == 0)
				break;
			goAnimObj = (GameObject)Instantiate(Resources.Load("TenHidden/AnimOb"+animNum.ToString("D2")+"_prefab"));
			goAnimObj.transform.position = go.transform.position;
			goAnimObj.transform.parent = goInstance.transform;
			ages = goAnimObj.GetComponentsInChildren(typeof(Transform));
			goAnim = ages[1].gameObject;
			parent = go.transform.parent;
			// If RotateY is missing, flag keeps its false default, so the doubler is not turned
			// either.
			if(hashEffect.Contains("RotateY")) {
				flag = (bool)hashEffect["RotateY"];
				if(flag)
					go.transform.Rotate(Vector3.up, 180, Space.Self);
			}
			// - particles
			particlesName = (string)hashEffect["Particles"];
			if(particlesName != null) {
				goPart = (GameObject)Instantiate(Resources.Load("Effect/"+particlesName+"_prefab"));
				goPart.transform.position = go.transform.position;
				goPart.transform.parent = go.transform;
				pos = goPart.transform.localPosition;
				pos.z += 0.1f;
				goPart.transform.localPosition = pos;
			}
			// Unlike case 2, particles exist before the doubler lookup, so they are moved onto the
			// doubler here.
			if(hashEffect.Contains("Doubler")) {
				str1 = hashEffect["Doubler"] + "_" + go.name.Substring(go.name.Length-2);
				for(cnt = 1; cnt < goall.Length; cnt++) {
					if(goall[cnt].gameObject.name == str1) {
						go2 = goall[cnt].gameObject;
						break;
					}
				}
				if(go2) {
					parent = go2.transform.parent;
					go2.renderer.enabled = true;
					go2.transform.parent = goAnim.transform;
					// Particles, when created, follow the doubler.
					if(goPart)
						goPart.transform.parent = go2.transform;
					if(flag)
						go2.transform.Rotate(Vector3.up, 180, Space.Self);
					go.renderer.enabled = false;
				}
				else
					go.transform.parent = goAnim.transform;
			}
			else
				go.transform.parent = goAnim.transform;
			
			ages = goAnimObj.GetComponentsInChildren(typeof(Animation));
			goAnim = ages[0].gameObject;
			// start
			goAnim.animation.Play("go");
			while(goAnim.animation.isPlaying) {
				yield return new WaitForSeconds(0.02f);
			}
			
			if(go2)
				go2.transform.parent = parent;
			else
				go.transform.parent = parent;
				
			// destroy
			Destroy(goPart);
			Destroy(goAnimObj);
			break;
			
		default:
			break;
	} // switch
	// все объекты найдены - конец уровня
	if(allFound) {
		Msg.Call("EndLevelOther");
		iTween.fadeTo(goConsole, new Hashtable() {{"time", 1},
												  {"alpha", 0}});
		iTween.fadeTo(goMission, new Hashtable() {{"time", 1},
												  {"alpha", 0}});
		yield return new WaitForSeconds(1f);
		Msg.Call("ShowRelax");
	}
} // ObjectFound

// установить квадрат текстуры
	public void SetTex(Material mat, Vector3 coord) {
		// coord.x and coord.y give the grid size and coord.z the cell index. For (8, 8, 10) the
		// cell size is 0.125, x = 2 and y = 1, giving offset (0.25, 0.75). Cells count left to
		// right from the top row.
		Vector2 texSize = new Vector2(1f/coord.x, 1f/coord.y); // size of text quad
		int x = (int) (coord.z % coord.x);
		int y = (int) (coord.z / coord.x);
		// offset of the quad, y starts from the bottom
		Vector2 textOwn = new Vector2(x * texSize.x, 1f - texSize.y - y * texSize.y); 
		
		mat.SetTextureOffset("_MainTex", textOwn);
		mat.SetTextureScale("_MainTex", texSize);
	} // SetTex
// ---------------------------------------------------------------	
// загрузить тексты
// ---------------------------------------------------------------
	public IEnumerator LoadText() {
		// Polls every 0.1 s and always waits at least one interval, even if the texts are already
		// present.
		bool loadDone;
		
		loadDone = false;
		do {
			loadDone = GlSingleton.I().Cont("Texts");
			yield return new WaitForSeconds(0.1f);
		} while(!loadDone);
		texts = GlSingleton.I().GetHashtable("Texts");	
	} // LoadText

// ---------------------------------------------------------------
// обновить текст
// ---------------------------------------------------------------
	public void UpdateText() {
		// отправлять в строку
		string mission = (string)((Hashtable)texts["TenHidden"])[num.ToString()]; 
		// The count is right-aligned to width 2 and appended directly, e.g. 7 becomes " 7" and 10
		// becomes "10".
		GlSingleton.I().SetText(goMission, mission + string.Format("{0,2:D}", count));
	} // UpdateText 
// ---------------------------------------------------------------
// показать подсказку
// ---------------------------------------------------------------
	public void ShowHint() {
		// A target that still has its collider is not yet found. The first one gets the butterfly
		// and the hint charge is reset, and if all are found nothing happens.
		for(int cnt = 0; cnt < go10.Length; cnt++) {
			MeshCollider mc = (MeshCollider)go10[cnt].gameObject.GetComponent("MeshCollider");
			if(!mc)
				continue;
			StartCoroutine_Auto(ShowButterfly(go10[cnt].gameObject));
			Msg.Call("SetMinCharge", 100);
			break;
		}
	} // ShowHint

	public IEnumerator ShowButterfly(GameObject go) {
		// This local hides the field of the same name, so the level instance is not touched.
		GameObject goInstance = (GameObject)Instantiate(Resources.Load("Element/Butterfly_prefab"));
		goInstance.transform.position = go.transform.position;
		// The butterfly is placed 1 unit back on local z from the target's position.
		float posZ = goInstance.transform.localPosition.z - 1;
		Vector3 pos = goInstance.transform.localPosition;
		pos.z = posZ;
		goInstance.transform.localPosition = pos;
		goInstance.animation.Play("go");
		
		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "ButterflyHintSound");

		// Checks every 0.1 s and removes the butterfly once its animation stops.
		do {
			yield return new WaitForSeconds(0.1f);
		} while(goInstance.animation.isPlaying); // 2.49
		// destroy anim
		Destroy(goInstance);
	} // ShowButterfly

/// <summary>
/// Sets the alpha to zero and enables the renderer, so a following fadeTo fades the object up from
/// invisible. A null object is ignored.
/// </summary>
public void QuickFade(GameObject go) {
	if(go) {
		Renderer r = go.renderer;
		Color col = r.material.GetColor("_Color");
		col.a = 0;
		r.material.SetColor("_Color", col);
		r.enabled = true;
	}
} // QuickFade
//  ---------------------------------------------------------------	
	public void Main() {
	} // main
} // TenHiddenArea
