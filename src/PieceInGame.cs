/*
 * Animates one game piece on a grid layer and keeps its logical cell in step with its motion. A
 * CheckState message runs DoCheckState, which tries a straight fall through DropDown and, once the
 * piece has landed in state 2, a diagonal slide through DropSlide. Each move updates the layer's
 * grid at once, then tweens the object with iTween and ends in state 2 so the next check can
 * continue. Explode, Burning, Pouring, DisperseAround, Charge and ChangeColor messages put the
 * piece in state 99, play an effect and ask the game area to create a new element in the same
 * cell. myState is the shared code that every coroutine tests before it acts.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PieceInGame : MonoBehaviour{
	public LayerPieces currentlayer;	//	now layer
	public Element el;					//	their element in pack
	/// <summary>
	/// State codes used here: 0 static, 1 falling, 2 dropped and waiting for a slide check, 3
	/// sliding, 4 stopped because the Blocks layer holds its ice weight at this cell, 99 destroyed.
	/// </summary>
	public int myState;
	public int oldState;
	public Vector2 pos;					//	logic position on layer
	public Vector2 targetPos;			//	where we want to move
	public Vector2 targetXY;			//	same but not logic
	
	/// <summary>
	/// Multiplied by the measured local y distance, not a cell count, so with 0.25 a fall of 2
	/// local units takes 0.5 s.
	/// </summary>
	public float dropTime = 0.25f;		//	время, за которое фигура упадет на 1 клетку
	public float slideTime = 0.25f;		//	время, за которое фигура соскользнет на 1 клетку
	/// <summary>
	/// Multiplied by ExplodeData.epicentreDistance so farther pieces react later; both Explode and
	/// Charge use it.
	/// </summary>
	public float waitForExplode = 0.12f;//	время задержки из-за растояния до эпицентра
	public float waitForBurning = 0.3f;
	public float waitForClear = 0.5f;
	public float waitForBurningClear = 2f;
	public float waitForPouring = 0.12f;
	public float waitForPouringClear = 2f;
	public float waitForDisperse = 0.3f;
	public float waitForDisperseClear = 2f;
	
	/// <summary>
	/// While true, further DoCheckState calls do nothing, so only one check runs at a time.
	/// </summary>
	public bool iChecking = false;
	private Vector3 toPos;
	private float way;
	/// <summary>
	/// Set when PrepareElement has sent QuakeDisable for a move; RestoreElement plays the landing
	/// sound only while it is set, so a piece that never moved lands silently.
	/// </summary>
	private bool iPrepared = false;
	
	//	subscribing ---------------------------------------------------
	public void OnEnable () {
		// CheckState is subscribed without the game object, so one broadcast reaches every piece;
		// the other messages address this object only.
		Msg.AddListener("CheckState", new MsgDelegate(CheckState));
		Msg.AddListener(gameObject, "CheckStateNow", new MsgDelegate(CheckStateNow));
		Msg.AddListener(gameObject, "Explode", new MsgDelegate1(Explode));
		Msg.AddListener(gameObject, "ChangeColor", new MsgDelegate1(ChangeColor));
		Msg.AddListener(gameObject, "Burning", new MsgDelegate1(Burning));
		Msg.AddListener(gameObject, "DisperseAround", new MsgDelegate1(DisperseAround));
		Msg.AddListener(gameObject, "Charge", new MsgDelegate1(Charge));
		Msg.AddListener(gameObject, "Pouring", new MsgDelegate1(Pouring));
	}
	public void OnDisable () {
		// SetState(99) also calls this directly, so a destroyed piece stops answering messages
		// while the component stays enabled and its coroutines keep running.
		Msg.RemoveListener("CheckState", new MsgDelegate(CheckState));
		Msg.RemoveListener(gameObject, "CheckStateNow", new MsgDelegate(CheckStateNow));
		Msg.RemoveListener(gameObject, "Explode", new MsgDelegate1(Explode));
		Msg.RemoveListener(gameObject, "ChangeColor", new MsgDelegate1(ChangeColor));
		Msg.RemoveListener(gameObject, "Burning", new MsgDelegate1(Burning));
		Msg.RemoveListener(gameObject, "DisperseAround", new MsgDelegate1(DisperseAround));
		Msg.RemoveListener(gameObject, "Charge", new MsgDelegate1(Charge));
		Msg.RemoveListener(gameObject, "Pouring", new MsgDelegate1(Pouring));
	}
	
	
	//	everything ------------------------------
	public void Do (LayerBody _currentlayer, Element _el, Vector2 _pos) {
		// The cast throws InvalidCastException for any other LayerBody subtype. DropDown and the
		// effect coroutines rely on currentlayer, el and pos set here.
		currentlayer = (LayerPieces)_currentlayer;
		el = _el;
		pos = _pos;
		
		float gravity  =  currentlayer.elSize*0.5f;
	}
	/// <summary>
	/// Besides recording the previous state: 99 unsubscribes from all messages, 4 clears iPrepared
	/// and sends QuakeDisable to this object and its children, 0 sends QuakeEnable.
	/// </summary>
	public void SetState (int st) { //	single state
		oldState = myState;
		myState = st;
		if(myState == 99) OnDisable();
		
		if(myState == 4){
			iPrepared = false;
			gameObject.BroadcastMessage("QuakeDisable", null, SendMessageOptions.DontRequireReceiver);
		}
		if(myState == 0) 
			gameObject.BroadcastMessage("QuakeEnable", null, SendMessageOptions.DontRequireReceiver);
	}
	
	
	public void CheckState () {
		StartCoroutine(DoCheckState(true));
	}
	public void CheckStateNow () {
		StartCoroutine(DoCheckState(false));
	}
	
	/// <summary>
	/// The waiting variant adds two random pauses of up to 0.1 s each, so pieces answering one
	/// broadcast proceed at slightly different times. If DropDown starts a fall the state becomes
	/// 1, so DropSlide is skipped until the fall ends in 2 and another check arrives.
	/// </summary>
	public IEnumerator DoCheckState (bool wait) {	//  Check state after any state
		if(!iChecking) {
			iChecking = true;
			if(wait) yield return new WaitForSeconds(Random.value*0.1f);
			
			if((myState == 0) || 	//  static
				(myState == 1) ||	//  exit for falling
				(myState == 2))		//  check falling
					DropDown ();
			if(wait) yield return new WaitForSeconds(Random.value*0.1f);
			
			if(myState == 2)	//  check sliding
				DropSlide ();
				
			iChecking = false;
		}
	}
	
	
	/// <summary>
	/// However often it is called during a move, QuakeDisable is sent once, until RestoreElement or
	/// SetState(4) clears iPrepared.
	/// </summary>
	public void PrepareElement () {
		if(!iPrepared) {
			iPrepared = true;
			gameObject.BroadcastMessage("QuakeDisable", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	public void RestoreElement () {
		SetState(0);  //	STATE_STATIC  and  QuakeEnable
		if(iPrepared) {
			iPrepared = false;
			SoundManager sm = GlSingleton.I().Get("DropSoundManager") as SoundManager;
			sm.PlaySound(gameObject, GlSingleton.I().GetSE("PieceDropSound"));
		}
	}
	
	
	/// <summary>
	/// When the Blocks layer reports its ice weight at this cell, the piece goes to state 4 and
	/// does not fall. Otherwise, if CheckDrop returns a different cell, the grid is updated first
	/// so neighbours see the new occupancy, and any running fall is restarted from the current
	/// position.
	/// </summary>
	public void DropDown () {
		if(GlSingleton.I().GetGA().GetLayer("Blocks").GetElementWeight(pos, "add") == 
			(GlSingleton.I().GetGA().GetLayer("Blocks") as LayerBlocks).iceWeight) {
				SetState(4);
			return;
		}
		targetPos = GlSingleton.I().GetGA().CheckDrop(pos);
		if(targetPos != pos){
			pos = currentlayer.MoveElement(pos, string.Empty, targetPos);		//logic!!!!
			StopCoroutine("DropDownCor");						//stop and begin falling
			SetState(1);										//	STATE_MOVE
			StartCoroutine("DropDownCor");
		}
	}
	/// <summary>
	/// oldState here is the state before DropDown switched to 1: an unfinished fall's tween is
	/// stopped where it is, while a slide's move tween is jumped to its end. After the wait, 2 is
	/// set only if the state is still 1, so a destruction or newer move started meanwhile is not
	/// overwritten.
	/// </summary>
	public IEnumerator DropDownCor () {							// falling
		targetXY = currentlayer.GetXYObject(Vector3.zero, pos);	//where we want to move
		toPos = targetXY;
		way = transform.localPosition.y - targetXY.y;			//local displacement
		float time = dropTime * way;							//time for distance
		
		PrepareElement();
		if(oldState == 1) iTween.stopType(gameObject, "move");	//stop move if it isn't stopped via states yet
		if(oldState == 3) iTween.finishType(gameObject, "move");//stop rotation if it isn't stopped via states yet
		iTween.finishType(gameObject, "rotate");				//don't touch please
		SetState(1);											//	STATE_MOVE
		iTween.moveTo(gameObject, new Hashtable() {	//	to point
			{"time",        time},
			{"position",    toPos},
			{"transition",  "easeOutSine"}
			});
			
		yield return new WaitForSeconds(time);					// when our path is ended
		if(myState == 1) SetState(2);							//	STATE_DROPPED
	}
	
	/// <summary>
	/// Before sliding, each occupied cell in the target column from row 1 up to, but excluding,
	/// targetPos.y is tested. With elSize 1 and this piece at local y 5, a sprite at y 3.8 gives
	/// 5.3 &gt; 5, so the slide waits; a blocked slide leaves the state at 2 without
	/// RestoreElement, and a later check retries.
	/// </summary>
	public void DropSlide () {
		targetPos = GlSingleton.I().GetGA().CheckSlide(pos);
		if(targetPos != pos){
			bool pathClear = true;
			for(var yy = 1; yy < targetPos.y; yy++){  //	dontfall out key column
				Element _el = currentlayer.GetElement(new Vector2(targetPos.x, yy), string.Empty);
				if(_el != null)
					if(_el.elsprite)  //	its not hole
						if(_el.elsprite.transform.localPosition.y + currentlayer.elSize*1.5f > transform.localPosition.y) {
							pathClear = false;
							break;
						}
			}
			if(pathClear) {
				pos = currentlayer.MoveElement(pos, string.Empty, targetPos);		//logic!!!!
				StopCoroutine("DropSlideCor");						//stop and begin falling
				SetState(3);										//	STATE_SLIDE
				StartCoroutine("DropSlideCor");
			}
		}
		else RestoreElement();
	}
	/// <summary>
	/// Time comes from the vertical distance only, like a fall. With time 0.5 the piece tilts to 45
	/// degrees times signX in 0.15 s, then springs back to 0 over the remaining 0.35 s while the
	/// move runs the whole 0.5 s. Mathf.Sign returns 1 for zero, so a slide with no horizontal
	/// offset tilts positive.
	/// </summary>
	public IEnumerator DropSlideCor () {						// sliding
		targetXY = currentlayer.GetXYObject(Vector3.zero, targetPos);	//where we want to move
		toPos = targetXY;
		way = transform.localPosition.y - targetXY.y;			//local displacement
		float time = slideTime * way;							//time for distance

		PrepareElement();
		iTween.stopType(gameObject, "move");					//stop move folse if it isn't stopped via states yet
		iTween.finishType(gameObject, "rotation");				//tighten the load
		SetState(3);											//  STATE_SLIDE
		
		var signX = Mathf.Sign(transform.localPosition.x - targetXY.x);	//+ -
		
		var timeP1 = time * 0.3f;
		var timeP2 = time - timeP1;
		iTween.rotateTo(gameObject, new Hashtable() {	//	first in
			{"time",        timeP1},
			{"z",           45 * signX},
			{"transition",  "linear"}
		});
		iTween.rotateTo(gameObject, new Hashtable() {	//	then out and swing
			{"time",        timeP2},
			{"delay",       timeP1},
			{"z",           0},
			{"transition",  "spring"}
		});
		iTween.moveTo(gameObject, new Hashtable() {	//	to point
			{"time",        time},
			{"position",    toPos},
			{"transition",  "easeOutSine"}
		});
		
		yield return new WaitForSeconds(time);					// when our path is ended
		if(myState == 3) SetState(2);							//	STATE_DROPPED
	}
	
	
	/// <summary>
	/// A payload that is not ExplodeData arrives as null and throws NullReferenceException when the
	/// coroutine reads ed.
	/// </summary>
	public void Explode (object ed) {
		StartCoroutine(DoExplode(ed as ExplodeData));
	}
	/// <summary>
	/// The myState check turns repeated destruction messages into no-ops once the piece is in 99.
	/// After the delay the layer draws the explosion at this cell, CollapseInc gets the element's
	/// weight, and sprite and text move to z -1; after waitForClear, CreateElement with eladdkey
	/// and weight 0 replaces the cell.
	/// </summary>
	public IEnumerator DoExplode(ExplodeData ed) {
		if(!(myState == 99)) {
			SetState(99);  //    IT  STATE_EXPLODED
			StopCoroutine("DropDownCor");
			SetState(99);
			StopCoroutine("DropSlideCor");
			SetState(99);
			
			// epicentreDistance 2 with waitForExplode 0.12 waits 0.24 s, so pieces nearer the
			// centre go first.
			var delay = ed.epicentreDistance * waitForExplode;
			yield return new WaitForSeconds(delay);
			
			iTween.stop(gameObject);
			
			currentlayer.DrawElementForExplode(pos, el.elweight, ed.epicentreWeight);
			currentlayer.CollapseInc(el.elweight);
			
			if(ed.scoreNumber > 0) Msg.Call("ShowScoreParticle", this.pos, ed.scoreNumber);
			
			if(el.elsprite) {
				var ozz = el.elsprite.transform.position;
				ozz.z = -1;
				el.elsprite.transform.position = ozz;
			}
			if(el.eltext) {
				var dzz = el.eltext.transform.position;
				dzz.z = -1;
				el.eltext.transform.position = dzz;
			}
			yield return new WaitForSeconds(waitForClear);
			
			GlSingleton.I().GetGA().CreateElement(currentlayer, this.pos, el.eladdkey, 0);
		}
	}
	
	
	public void Burning (object ed) {
		StartCoroutine(DoBurning(ed as ExplodeData));
	}
	/// <summary>
	/// Differs from DoExplode in the effect: a standalone copy of the element is drawn, shifted
	/// 0.01 toward lower z, tagged nomerge and given Burning and MagicEraser components; the cell
	/// is recreated after waitForBurningClear.
	/// </summary>
	public IEnumerator DoBurning(ExplodeData ed) {
		if(!(myState == 99)) {
			SetState(99);  //    IT  STATE_EXPLODED
			StopCoroutine("DropDownCor");
			SetState(99);
			StopCoroutine("DropSlideCor");
			SetState(99);
			
			var delay = ed.epicentreDistance * waitForBurning;
			yield return new WaitForSeconds(delay);
			
			iTween.stop(gameObject);
			GameObject go = null;
			go = currentlayer.DrawAloneElement(pos, el.elweight, false);
			var depth = go.transform.localPosition.z - 0.01f;
			var ozz = go.transform.localPosition;
			ozz.z = depth;
			go.transform.localPosition = ozz;
			go.tag = "nomerge"; //  еще раз набежавшие катализаторы стирать не надо
			go.AddComponent("Burning");
			go.AddComponent("MagicEraser");
			
			currentlayer.CollapseInc(el.elweight);
			
			if(ed.scoreNumber > 0) Msg.Call("ShowScoreParticle", this.pos, ed.scoreNumber);
			
			if(el.elsprite) {
				var zzo = el.elsprite.transform.position;
				zzo.z = -1;
				el.elsprite.transform.position = zzo;
			}
			if(el.eltext) {
				var zoz = el.eltext.transform.position;
				zoz.z = -1;
				el.eltext.transform.position = zoz;
			}
			yield return new WaitForSeconds(waitForBurningClear);
			
			GlSingleton.I().GetGA().CreateElement(currentlayer, this.pos, el.eladdkey, 0);
		}
	}
	
	
	public void Pouring (object ed) {
		StartCoroutine(DoPouring(ed as ExplodeData));
	}
	/// <summary>
	/// Same sequence with a QuakeAndDrop component on the copy; score goes through AddScore at ten
	/// times scoreNumber, so 3 adds 30, rather than a score particle.
	/// </summary>
	public IEnumerator DoPouring(ExplodeData ed) {
		if(!(myState == 99)) {
			SetState(99);  //    IT  STATE_EXPLODED
			StopCoroutine("DropDownCor");
			SetState(99);
			StopCoroutine("DropSlideCor");
			SetState(99);
			
			var delay = ed.epicentreDistance * waitForPouring;
			yield return new WaitForSeconds(delay);
			
			iTween.stop(gameObject);
			GameObject go = null;
			go = currentlayer.DrawAloneElement(pos, el.elweight, false);
			var depth = go.transform.localPosition.z - 0.01f;
			var ozz = go.transform.localPosition;
			ozz.z = depth;
			go.transform.localPosition = ozz;
			go.AddComponent("QuakeAndDrop");
			go.AddComponent("MagicEraser");
			
			currentlayer.CollapseInc(el.elweight);
			
			if(ed.scoreNumber > 0) Msg.Call("AddScore", ed.scoreNumber * 10);
			
			if(el.elsprite) {
				var zzo = el.elsprite.transform.position;
				zzo.z = -1;
				el.elsprite.transform.position = zzo;
			}
			if(el.eltext) {
				var zoz = el.eltext.transform.position;
				zoz.z = -1;
				el.eltext.transform.position = zoz;
			}
			yield return new WaitForSeconds(waitForPouringClear);
			
			GlSingleton.I().GetGA().CreateElement(currentlayer, this.pos, el.eladdkey, 0);
		}
	}
	
	
	public void DisperseAround (object ed) {
		StartCoroutine(DoDisperseAround(ed as ExplodeData));
	}
	/// <summary>
	/// Like DoPouring, but the copy gets a DisperseAround component whose changeColor is green.
	/// </summary>
	public IEnumerator DoDisperseAround(ExplodeData ed) {
		if(!(myState == 99)) {
			SetState(99);  //    IT  STATE_EXPLODED
			StopCoroutine("DropDownCor");
			SetState(99);
			StopCoroutine("DropSlideCor");
			SetState(99);
			
			var delay = ed.epicentreDistance * waitForDisperse;
			yield return new WaitForSeconds(delay);
			
			iTween.stop(gameObject);
			GameObject go = null;
			go = currentlayer.DrawAloneElement(pos, el.elweight, false);
			var depth = go.transform.localPosition.z - 0.01f;
			var ozz = go.transform.localPosition;
			ozz.z = depth;
			go.transform.localPosition = ozz;
			go.AddComponent("MagicEraser");
			var disperse = go.AddComponent("DisperseAround") as DisperseAround;
			disperse.changeColor = Color.green;
			
			currentlayer.CollapseInc(el.elweight);
			
			if(ed.scoreNumber > 0) Msg.Call("AddScore", ed.scoreNumber * 10);
			
			if(el.elsprite) {
				var zzo = el.elsprite.transform.position;
				zzo.z = -1;
				el.elsprite.transform.position = zzo;
			}
			if(el.eltext) {
				var zoz = el.eltext.transform.position;
				zoz.z = -1;
				el.eltext.transform.position = zoz;
			}
			yield return new WaitForSeconds(waitForDisperseClear);
			
			GlSingleton.I().GetGA().CreateElement(currentlayer, this.pos, el.eladdkey, 0);
		}
	}
	
	
	public void Charge (object ed) {
		StartCoroutine(DoCharge(ed as ExplodeData));
	}
	/// <summary>
	/// Uses waitForExplode for its delay and waitForClear before recreating the cell. The copy's
	/// Charge component is bound to the ChargeDevice.devices entry picked by the layer's
	/// numberDevices table at index el.elweight.
	/// </summary>
	public IEnumerator DoCharge(ExplodeData ed) {
		if(!(myState == 99)) {
			SetState(99);  //    IT  STATE_EXPLODED
			StopCoroutine("DropDownCor");
			SetState(99);
			StopCoroutine("DropSlideCor");
			SetState(99);
			
			var delay = ed.epicentreDistance * waitForExplode;
			yield return new WaitForSeconds(delay);
			
			iTween.stop(gameObject);
			GameObject go = null;
			go = currentlayer.DrawAloneElement(pos, el.elweight, false);
			go.tag = "nomerge"; //  иначе ChargeDevice будет закинута к другим таким же Charge
			var depth = go.transform.localPosition.z - 0.01f;
			var ozz = go.transform.localPosition;
			ozz.z = depth;
			go.transform.localPosition = ozz;
			go.AddComponent("MagicEraser");
			var charge = go.AddComponent("Charge") as Charge;
			charge.chargeDevice = (ChargeDevice)ChargeDevice.devices[currentlayer.numberDevices[el.elweight]];
			
			currentlayer.CollapseInc(el.elweight);
			
			if(ed.scoreNumber > 0) Msg.Call("AddScore", ed.scoreNumber * 10);
			
			if(el.elsprite) {
				var zzo = el.elsprite.transform.position;
				zzo.z = -1;
				el.elsprite.transform.position = zzo;
			}
			if(el.eltext) {
				var zoz = el.eltext.transform.position;
				zoz.z = -1;
				el.eltext.transform.position = zoz;
			}
			yield return new WaitForSeconds(waitForClear);
			
			GlSingleton.I().GetGA().CreateElement(currentlayer, this.pos, el.eladdkey, 0);
		}
	}
	
	
	public void ChangeColor (object ed) {
		 DoChangeColor(ed as ExplodeData);
	}
	/// <summary>
	/// Runs at once with no distance delay, no CollapseInc and no score. The particle spawns one
	/// unit lower in z than the sprite with its rotation, and the cell is recreated immediately
	/// with an empty key and the epicentre weight, whereas the other handlers pass eladdkey and
	/// weight 0.
	/// </summary>
	public void DoChangeColor(ExplodeData ed) {
		if(!(myState == 99)) {
			SetState(99);  //    IT  STATE_EXPLODED
			StopCoroutine("DropDownCor");
			SetState(99);
			StopCoroutine("DropSlideCor");
			SetState(99);
			
			iTween.stop(gameObject);
			
			
			Vector3 pos1 = el.elsprite.transform.position;
			pos1.z--;
			Quaternion ro = el.elsprite.transform.rotation;
			
			if(el.elsprite) {
				var spritePos = el.elsprite.transform.position;
				spritePos.z = -1;
				el.elsprite.transform.position = spritePos;
			}
			if(el.eltext) {
				var textPos = el.eltext.transform.position;
				textPos.z = -1;
				el.eltext.transform.position = textPos;
			}
			
			Instantiate(GlSingleton.I().GetGO("IceParticle2"), pos1, ro);
			
			GlSingleton.I().GetGA().CreateElement(currentlayer, pos, string.Empty, ed.epicentreWeight);
		}
	}
	
	public void Main () {
	}

}
