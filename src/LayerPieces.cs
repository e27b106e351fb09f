/*
 * Runs the pieces layer of a grid board. The constructor fills the sprite and weight tables and
 * the weight-to-device map, then adds a PieceManager and an ExplodeWeightUpdater to elAnchor.
 * InitLayer registers plain and bonus elements through the two InitDict overloads, and each of
 * those also cuts a per-weight texture. SetExplode and SetBurning start recursive flood fills over
 * same-weight neighbours, and these send messages to pieces, blocks and bonuses. SetExplodeSame,
 * SetColorSame and SetDropAll scan the whole element table. SetElement passes each cell's previous
 * weight to the updater, and explodeCount carries state across one SetExplode recursion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class LayerPieces : LayerBody
{
    /// <summary>
    /// Fetched from the global registry in the constructor and copied into the base elMaterial; its
    /// main texture becomes alltex, the atlas that plain pieces are cut from.
    /// </summary>
    public Material _elMaterial;
    /// <summary>
    /// Atlas for bonus pieces, which InitBonusTexture reads as a fixed 4x4 grid rather than the
    /// 16x16 grid used for plain pieces.
    /// </summary>
    public Texture2D _bonusTexture;
    /// <summary>
    /// Grid size of the plain-piece atlas, 16 cells each way, copied into the base elTexX/elTexY
    /// that InitDict and InitTexture pass to Sprite.
    /// </summary>
    public int _elTexX;
    public int _elTexY;
    /// <summary>
    /// Parallel to elWeights: entry i is the atlas cell used for weight elWeights[i], so both
    /// arrays must keep the same length and order. For example, index 7 pairs weight 30 with cell
    /// 206.
    /// </summary>
    public int[] elSprites;
    public int[] elWeights;
    /// <summary>
    /// Maps a piece weight to a charge-device number for CheckCharge. For example, weight 7 maps to
    /// device 5; a weight missing from this table never charges.
    /// </summary>
    public Hashtable numberDevices;
    /// <summary>
    /// Weights still to be collapsed for the level; it is empty at construction. CheckEndLevel
    /// removes a weight once its count reaches the required amount, and an empty table raises
    /// PiecesComplete.
    /// </summary>
    public Hashtable collapseElements;
    /// <summary>
    /// Scale factor applied to localScale of every sprite and prefab copy created in InitLayer.
    /// </summary>
    public float bonusScale;

    /// <summary>
    /// The local material and grid size are assigned first and then copied into the base fields.
    /// PieceManager and ExplodeWeightUpdater are added to elAnchor and pointed back at this layer,
    /// and SetElement and UpdateFromHashAndShow depend on elExplWeightUpd being set here.
    /// </summary>
    public LayerPieces(string lname, Vector2 _bodysize, GameObject _anchor, float _elementsize, Hashtable _eldict, bool _text, int _textpos) : base(lname, _bodysize, _anchor, _elementsize, _eldict, _text, _textpos)
    {
        // Coerce converts the untyped registry value to Material before the cast.
        _elMaterial = (Material)RuntimeServices.Coerce(GlSingleton.I().Get("ElementMaterial"), typeof(Material));
        _bonusTexture = (Texture2D)Resources.Load("Element/Textures/bonus_tex");
        _elTexX = 16;
        _elTexY = 16;
        elSprites = new int[] {193, 200, 201, 202, 203, 204, 205, 206, 216, 217, 218, 219, 220, 221, 222, 223, 232, 233, 234, 235
	};
        elWeights = new int[] {0, 1, 2, 3, 4, 5, 6, 30, 31, 32, 33, 34, 35, 7, 36, 9, 37, 8, 38, 39
	};
        numberDevices = new Hashtable();
        numberDevices.Add(31, 0);
        numberDevices.Add(32, 1);
        numberDevices.Add(33, 2);
        numberDevices.Add(34, 3);
        numberDevices.Add(35, 4);
        numberDevices.Add(7, 5);
        numberDevices.Add(36, 6);
        numberDevices.Add(9, 7);
        numberDevices.Add(37, 8);
        numberDevices.Add(8, 9);
        numberDevices.Add(38, 10);
        numberDevices.Add(39, 11);
        collapseElements = new Hashtable();
        bonusScale = 0.84f;
        // Later calls to InitDict, InitTexture and the base methods read these base fields, so
        // they must be set before InitLayer runs.
        elMaterial = _elMaterial;
        elTexX = _elTexX;
        elTexY = _elTexY;
        pManager = (PieceManager)elAnchor.AddComponent("PieceManager");
        pManager.currentlayer = this;
        elExplWeightUpd = (ExplodeWeightUpdater)elAnchor.AddComponent("ExplodeWeightUpdater");
        elExplWeightUpd.currentlayer = this;
    }

    /// <summary>
    /// Must run after construction, because it reads elMaterial.mainTexture into alltex, which
    /// InitTexture needs for every plain element it registers.
    /// </summary>
    public void InitLayer()
    {
        Element _element = null;
        alltex = (Texture2D)RuntimeServices.Coerce(elMaterial.mainTexture, typeof(Texture2D));
        int I_4;
        for (I_4 = 0; I_4 < elWeights.Length; I_4++)
        {
            bool _stick;
            bool _enable;
            _stick = true;
            _enable = true;
            // The flag computed here is passed as elenable. Weight 0 and every weight of 30 or
            // more are registered disabled; weight 5 is enabled, while 0 and 31 are not.
            if ((elWeights[I_4] == 0) || (elWeights[I_4] >= 30))
            {
                _stick = false;
            }

            // Plain pieces get detonate code -1 and age 1 and no collider, so the sprite-based
            // InitDict cuts their texture from alltex.
            _element = InitDict(elWeights[I_4], elSprites[I_4], -1, 1, _stick, false);
            _element.elsprite.transform.localScale *= bonusScale;
            // A required count of zero makes CollapseInc skip the empty weight, so it never counts
            // toward the level goal.
            if (elWeights[I_4] == 0)
                _element.elcollapserequired = 0;
        }

        //new: bonus elements
        GameObject _prb;
        GameObject _ob;
        int _w, _s;

        // Rocket right
        _w = 10;
        // Bonus weights 10 to 18 use cells 0 to 8 of the 4x4 bonus atlas. Detonate code 3 marks a
        // bonus: it sends InitDict to InitBonusTexture and is checked by DrawElement, MarkExplode,
        // SetDropAll and SetColorSame. A required count of zero keeps bonuses out of the collapse
        // goal.
        _s = 0;
        _prb = (GameObject)Resources.Load("Element/Rocket_right_prefab");
        // Scaling the instantiated copy leaves the loaded prefab asset untouched, and the copy
        // becomes the sprite object held by the registered element.
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        //Rocket left
        _w = 11;
        _s = 1;
        _prb = (GameObject)Resources.Load("Element/Rocket_left_prefab");
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Mass
        _prb = (GameObject)Resources.Load("Element/Mass_prefab");
        // Each bonus block repeats the same load, copy, scale and register steps, varying only the
        // prefab, weight and bonus cell.
        _w = 12;
        _s = 2;
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Lightning
        _prb = (GameObject)Resources.Load("Element/Lightning_prefab");
        _w = 13;
        _s = 3;
        _ob = (GameObject)(GameObject.Instantiate(_prb));
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Bomb
        _prb = (GameObject)Resources.Load("Element/Bomb_prefab");
        _w = 14;
        _s = 4;
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Rainbow
        _prb = (GameObject)Resources.Load("Element/Raduga_prefab");
        _w = 15;
        _s = 5;
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Freeze Bomb
        _prb = (GameObject)Resources.Load("Element/Crystals_prefab");
        _w = 16;
        _s = 6;
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Silver Coin
        _prb = (GameObject)Resources.Load("Element/SilverCoin_prefab");
        _w = 17;
        _s = 7;
        _ob = (GameObject)GameObject.Instantiate(_prb);
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;

        // Gold Coin
        _prb = (GameObject)Resources.Load("Element/GoldCoin_prefab");
        _w = 18;
        _s = 8;
        _ob = (GameObject)(GameObject.Instantiate(_prb));
        _ob.transform.localScale *= bonusScale;
        _element = InitDict(_w, _s, _ob, 3, 1, true, false);
        _element.elcollapserequired = 0;
    }

    /// <summary>
    /// Builds a name such as layerName + "El+5". Negative weights carry their own minus sign, so
    /// weight -3 gives "El-3". The element is registered through InitElement with a new atlas
    /// Sprite, then its per-weight texture is cut from alltex.
    /// </summary>
    public override Element InitDict(int _elweight, int _elsprite, int _eldetonate, int _elage, bool _elenable, bool _collider)
    {
        string _name = layerName + "El" + (_elweight >= 0 ? "+" : string.Empty) + _elweight;
        Sprite _sp = new Sprite(_name, 1.0f, 1.0f, elMaterial, elTexX, elTexY, _elsprite, _collider, true);
        Element _el = InitElement(_elweight, _sp);
        _el.elspritenum = _elsprite;
        _el.eldetonate = _eldetonate;
        _el.elage = _elage;
        _el.elenable = _elenable;
        InitTexture(_elweight, _elsprite);
        return _el;
    }

    /// <summary>
    /// Same as the other overload but wraps an existing GameObject. A BoxCollider is added only on
    /// request. Detonate code 3 cuts the texture from the bonus atlas, and any other code cuts it
    /// from alltex, which InitLayer must have set.
    /// </summary>
    public Element InitDict(int _elweight, int _elsprite, GameObject _spriteobject, int _eldetonate, int _elage, bool _elenable, bool _collider)
    {
        if (_collider)
            _spriteobject.AddComponent(typeof(BoxCollider));

        string _name = layerName + "El" + (_elweight >= 0 ? "+" : string.Empty) + _elweight;
        _spriteobject.name = _name;
        Element _el = InitElement(_elweight, _spriteobject);
        _el.elspritenum = _elsprite;
        _el.eldetonate = _eldetonate;
        _el.elage = _elage;
        _el.elenable = _elenable;
        if (_eldetonate == 3)
            InitBonusTexture(_elweight, _elsprite);
        else
            InitTexture(_elweight, _elsprite);

        return _el;
    }

    // create texture for block generator

    public void InitTexture(int _elweight, int _elsprite)
    {
        // Copies one atlas cell into its own texture. Width and height are the UV span between
        // UV[0] and UV[2] times the atlas size; for example, a 1024-pixel atlas with 16 columns
        // gives a 64-pixel cell. Unity's GetPixels needs the atlas to be readable.
        Vector2[] UV;
        UV = Sprite.GetTexUV(elTexX, elTexY, _elsprite);
        var width = (UV[2].x - UV[0].x) * alltex.width;
        var height = (UV[2].y - UV[0].y) * alltex.height;
        Color[] colors;
        Texture2D tex;
        colors = alltex.GetPixels((int)(UV[0].x * alltex.width), (int)(UV[0].y * alltex.height), (int)width, (int)height);
        // An ARGB32 texture without mipmaps, filled and applied, then stored under the weight by
        // SetTexture.
        tex = new Texture2D((int)width, (int)height, TextureFormat.ARGB32, false);
        tex.SetPixels(colors, 0);
        tex.Apply(false);
        this.SetTexture(tex, _elweight);
    }

    // create bonus texture for block generator

    public void InitBonusTexture(int _elweight, int _elsprite)
    {
        Vector2[] UV;
        // Uses a fixed 4x4 grid, so bonus cell numbers from 0 to 15 address the bonus atlas.
        UV = Sprite.GetTexUV(4, 4, _elsprite);
        var width = (UV[2].x - UV[0].x) * _bonusTexture.width;
        var height = (UV[2].y - UV[0].y) * _bonusTexture.height;
        Color[] colors;
        Texture2D tex;
        colors = _bonusTexture.GetPixels((int)(UV[0].x * _bonusTexture.width), (int)(UV[0].y * _bonusTexture.height), (int)width, (int)height);
        tex = new Texture2D((int)width, (int)height, TextureFormat.ARGB32, false);
        tex.SetPixels(colors, 0);
        tex.Apply(false);
        this.SetTexture(tex, _elweight);
    }

    /// <summary>
    /// The old weight is read before the base call overwrites the cell. Reversing the order would
    /// hand the updater the new weight instead of the replaced one.
    /// </summary>
    public override void SetElement(Vector2 pos, Element val, bool destruct)
    {
        int oldw = GetElementWeight(pos);
        base.SetElement(pos, val, destruct);
        elExplWeightUpd.Do(pos, oldw);
    }

    /// <summary>
    /// Writes the element to the target with destruct on, then puts an empty weight-0 element at
    /// the source without destruct. It only logs when the target was occupied, and it always
    /// returns targetPos unchanged.
    /// </summary>
    public override Vector2 MoveElement(Vector2 pos, string addkey, Vector2 targetPos)
    {
        Element _moveElement = GetElement(pos, addkey);
        // A new instance is used for the source cell so that later per-cell changes cannot alter
        // the shared weight-0 template in the dictionary.
        Element _defElement = new Element(0);
        Element _defElementSource = GetDictElement(0);
        // Actually, we need to copy only age, collapse and add key
        _defElement.elage = _defElementSource.elage;
        _defElement.eldetonate = _defElementSource.eldetonate;
        _defElement.elcollapserequired = _defElementSource.elcollapserequired;
        _defElement.eladdkey = _defElementSource.eladdkey;

        var _target = GetElement(targetPos, addkey);
        if (_target.elweight != 0)
            Debug.Log("-- Destructing non-empty object in pos " + targetPos + " weight=" + _target.elweight);

        SetElement(targetPos, _moveElement, true);

        SetElement(pos, _defElement, false);
        return targetPos;
    }

    /// <summary>
    /// Empty or missing cells create no object and return null. Otherwise the sprite gets a silent
    /// AudioSource, a PieceQuake unless it is a bonus, its text, and a PieceInGame bound to this
    /// layer and cell.
    /// </summary>
    public override GameObject DrawElement(Vector2 pos, string addkey, bool merge)
    {

        Element el = GetElement(pos, addkey);
        GameObject obj = null;
        if ((el != null) && (el.elweight != 0))
        {
            obj = CreateSprite(elAnchor, pos, addkey);
            AudioSource src = obj.AddComponent("AudioSource") as AudioSource;
            src.playOnAwake = false;

            if (el.eldetonate != 3)
                obj.AddComponent("PieceQuake");

            DrawText(pos, addkey);

            PieceInGame ing = obj.AddComponent("PieceInGame") as PieceInGame;
            ing.Do(this, el, pos);
        }

        // Merge runs whenever it is requested, even when no object was drawn.
        if (merge)
            Merge(3);

        return obj;
    }

    /// <summary>
    /// Only weights with a non-zero required count are counted and refresh the pieces bar.
    /// CheckEndLevel runs for every weight, including those that are not counted.
    /// </summary>
    public override void CollapseInc(int _elweight)
    {
        Element _el = GetDictElement(_elweight);
        if (_el.elcollapserequired != 0)
        {
            _el.elcollapsecount++;
            Msg.Call("SetPiecesBar");

        }
        CheckEndLevel(_el);
    }

    /// <summary>
    /// Acts only while the timer is enabled. For example, a weight needing 5 collapses is removed
    /// from the table when its count reaches 5, and PiecesComplete is raised once the table is
    /// empty, including when it was empty from the start.
    /// </summary>
    public void CheckEndLevel(Element de)
    {
        if ((GlSingleton.I().Get("TimeManager") as TimeManager).timeenable)
        {
            if ((collapseElements.Count != 0) && collapseElements.Contains(de.elweight) && (de.elcollapsecount >= de.elcollapserequired))
                collapseElements.Remove(de.elweight);

            if (collapseElements.Count == 0)
                GlSingleton.I().ReReg("PiecesComplete", true);
        }
    }

    /// <summary>
    /// Draws a standalone copy of the piece, moved 0.01 lower on z and named with "_exp", with a
    /// silent AudioSource. Bonus weights 10 to 18 are moved a further 3.0 and receive their own
    /// effect component, and all other weights get a Detonate.
    /// </summary>
    public override GameObject DrawElementForExplode(Vector2 pos, int _elweight, int _epicentreWeight)
    {
        GameObject obj = null;
        obj = DrawAloneElement(pos, _elweight, false);
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 0.01f);
        obj.name = obj.name + "_exp";
        AudioSource src = obj.AddComponent("AudioSource") as AudioSource;
        src.playOnAwake = false;
        FlyDestruct _fd = null;
        FlyCoin _fc = null;
        ParticleEmitter _pe = null;
        Component _comp = null;
        int I_7 = _elweight;
        // Weights 10 and 11 differ only in launch direction, +x or -x. Both turn on the child
        // particle emitter, add rotation, and launch a FlyDestruct after 2.6.
        if (I_7 == 10)
        {
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            _pe = (ParticleEmitter)obj.GetComponentInChildren(typeof(ParticleEmitter));
            _pe.emit = true;
            // Broadcasts to the object and its children. DontRequireReceiver keeps the call from
            // failing when no script handles the message.
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            obj.AddComponent("RocketRotate");
            _fd = (FlyDestruct)obj.AddComponent("FlyDestruct");
            _fd.currentlayer = this;
            _fd.directionLaunch = new Vector2(1.0f, 0.0f);
            _fd.sndName = "RocketLaunchSound";
            _fd.launchTime = 2.6f;
            _fd.Do();
        }
        else if (I_7 == 11)
        {
            // Same as the weight-10 rocket but launched along -x.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            _pe = (ParticleEmitter)obj.GetComponentInChildren(typeof(ParticleEmitter));
            _pe.emit = true;
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            obj.AddComponent("RocketRotate");
            _fd = (FlyDestruct)obj.AddComponent("FlyDestruct");
            _fd.currentlayer = this;
            _fd.directionLaunch = new Vector2(-1.0f, 0.0f);
            _fd.launchTime = 2.6f;
            _fd.sndName = "RocketLaunchSound";
            _fd.Do();
        }
        else if (I_7 == 12)
        {
            // Launches straight down along -y, with no particle emitter or rotation.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            _fd = (FlyDestruct)obj.AddComponent("FlyDestruct");
            _fd.currentlayer = this;
            _fd.directionLaunch = new Vector2(0.0f, -1.0f);
            _fd.launchTime = 2.6f;
            _fd.sndName = "MassLaunchSound";
            _fd.Do();
        }
        else if (I_7 == 13)
        {
            // Sets up a line destruction along +y with its own sound.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            LineDestruct _ld = obj.AddComponent("LineDestruct") as LineDestruct;
            _ld.currentlayer = this;
            _ld.directionDestruct = new Vector2(0.0f, 1.0f);
            _ld.sndName = "LightningSound";
        }
        else if (I_7 == 14)
        {
            // Sets up a round destruction with radius 2.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            RoundDestruct _rd = obj.AddComponent("RoundDestruct") as RoundDestruct;
            _rd.currentlayer = this;
            _rd.radiusDestruct = 2;
            _rd.sndName = "BombSound";
        }
        else if (I_7 == 15)
        {
            // Passes the epicentre weight on, so the color effect knows which piece weight set it
            // off.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            CrossColor _rd = obj.AddComponent("CrossColor") as CrossColor;
            _rd.currentlayer = this;
            _rd.epicentreWeight = _epicentreWeight;
            _rd.sndName = "RainbowSound";
        }
        else if (I_7 == 16)
        {
            // Sets up a freeze effect that needs only the layer and a sound.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            CrossFreeze _rd2 = obj.AddComponent("CrossFreeze") as CrossFreeze;
            _rd2.currentlayer = this;
            _rd2.sndName = "IceWaveSound";
        }
        else if (I_7 == 17)
        {
            // Cointype 1 here and 2 for weight 18. The coroutine is started on the FlyCoin itself,
            // so it runs only while that component exists.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            _fc = (FlyCoin)obj.AddComponent("FlyCoin");
            _fc.cointype = 1;
            _fc.StartCoroutine(_fc.Do());
        }
        else if (I_7 == 18)
        {
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - 3.0f);
            obj.BroadcastMessage("QuakeDisableEx", null, SendMessageOptions.DontRequireReceiver);
            _fc = (FlyCoin)obj.AddComponent("FlyCoin");
            _fc.cointype = 2;
            _fc.StartCoroutine(_fc.Do());
        }
        else
        {
            // Any weight outside 10 to 18 falls through to an ordinary piece explosion handled by
            // Detonate.
            Detonate _det = obj.AddComponent("Detonate") as Detonate;
            _det.currentlayer = this;
            _det.elweight = _elweight;
            _det.sndName = "PieceExplodeSound";
            _det.soundManager = "ExplodePieceSoundManager";
        }

        return obj;
    }

    /// <summary>
    /// Returns true only when the weight maps to a device, the device registry exists and holds
    /// that number, and that device is not yet charged. For example, weight 8 maps to device 9; if
    /// device 9 is listed and uncharged, MarkExplode sends Charge instead of Explode.
    /// </summary>
    public bool CheckCharge(Element el)
    {
        int _num;
        if (numberDevices.Contains(el.elweight))
        {
            // Hashtable stores the device number boxed, so it is unboxed here.
            _num = RuntimeServices.UnboxInt32(numberDevices[el.elweight]);
            if (ChargeDevice.devices == null)
                return false;

            if (!ChargeDevice.devices.Contains(_num))
                return false;

            return !ChargeDevice.GetChargeState(_num);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Depth-first flood fill from the epicentre over cells of the same weight. Each piece gets
    /// Explode or Charge with its distance from the epicentre. Blocks under the cell with detonate
    /// 0 or 2 explode, as do neighbouring blocks with detonate 1 or 3 (and ice in the "add"
    /// sublayer) and neighbouring bonuses. The four visited tables, keyed by position, keep any
    /// target from being messaged twice.
    /// </summary>
    public void MarkExplode(Vector2 pos, Hashtable linkvisited, Hashtable blockvisited, Hashtable addblockvisited, Hashtable bonusvisited, Vector2 epicentre, int myweight)
    {
        // Weight 0 marks an empty cell, so the fill stops without recording it.
        if (myweight != 0)
        {
            Element el = null;
            GameObject obj = null;
            float _dist = 0.0f;
            int _weight = 0, _push = 0;
            PieceInGame _ing = null;
            BlockInGame _bl = null;
            Element _el = null;
            GameObject _obj = null;
            Vector2 _pos;
            Vector2 _envpos;
            int _envweight = 0;
            ExplodeData _d;

            LayerBlocks _bllr = (LayerBlocks)(GlSingleton.I().GetGA()).GetLayer("Blocks");
            el = GetElement(pos);
            obj = el.elsprite;
            // Unity's object test is false for a null or destroyed sprite, and such a cell is
            // still recorded as visited below.
            if (obj)
            {
                _dist = Vector2.Distance(pos, epicentre);
                // The counter is shared across the whole recursion and reset by SetExplode. Every
                // third piece, the 3rd, 6th and 9th, gets an extra argument of 1, 2 and 3.
                explodeCount++;
                if (explodeCount % 3 == 0)
                    _d = new ExplodeData(myweight, _dist, explodeCount / 3);
                else
                    _d = new ExplodeData(myweight, _dist);

                if (CheckCharge(el))
                {
                    Msg.Call(obj, "Charge", _d);
                }
                else
                {
                    Msg.Call(obj, "Explode", _d);
                }
                // Blocks at the same cell react only to detonate codes 0 and 2; neighbouring cells
                // below use codes 1 and 3 instead.
                _weight = _bllr.GetElementWeight(pos);
                if (_weight != 0)
                {
                    if (!blockvisited.Contains(pos))
                    {
                        _el = _bllr.GetElement(pos);
                        _obj = _el.elsprite;
                        if (_obj)
                            if ((_el.eldetonate == 0) || (_el.eldetonate == 2))
                            {
                                Msg.Call(_obj, "Explode", new ExplodeData(myweight, _dist));
                                blockvisited.Add(pos, _dist);
                            }
                    }
                }
                _weight = _bllr.GetElementWeight(pos, "add");
                if (_weight != 0)
                {
                    if (!addblockvisited.Contains(pos))
                    {
                        _el = _bllr.GetElement(pos, "add");
                        _obj = _el.elsprite;
                        if (_obj)
                            if ((_el.eldetonate == 0) || (_el.eldetonate == 2))
                            {
                                Msg.Call(_obj, "Explode", new ExplodeData(myweight, _dist));
                                addblockvisited.Add(pos, _dist);
                            }
                    }
                }
            }

            // Hashtable.Add throws on a duplicate key. Recording the cell before recursing,
            // together with the Contains check on neighbours, keeps any cell from being added
            // twice.
            linkvisited.Add(pos, _dist);
            // search neighbouring blocks and bonuses and explode them
            for (int I_8 = 0; I_8 < envdirect.Length; I_8++)
            {
                // Neighbour distances are measured from the epicentre, and the distance at the
                // cell itself is only overwritten when a neighbour target is actually hit.
                _pos = pos + envdirect[I_8];
                _weight = _bllr.GetElementWeight(_pos);
                if (_weight != 0)
                {
                    if (!blockvisited.Contains(_pos))
                    {
                        _el = _bllr.GetElement(_pos);
                        _obj = _el.elsprite;
                        if (_obj)
                            if ((_el.eldetonate == 1) || (_el.eldetonate == 3))
                            {
                                _dist = Vector2.Distance(_pos, epicentre);
                                Msg.Call(_obj, "Explode", new ExplodeData(myweight, _dist));
                                blockvisited.Add(_pos, _dist);
                            }
                    }
                }
                _weight = _bllr.GetElementWeight(_pos, "add");
                if (_weight != 0)
                {
                    if (!addblockvisited.Contains(_pos))
                    {
                        _el = _bllr.GetElement(_pos, "add");
                        _obj = _el.elsprite;
                        if (_obj)
                            if ((_el.eldetonate == 1) || (_el.eldetonate == 3) || (_el.elweight == _bllr.iceWeight))
                            {
                                _dist = Vector2.Distance(_pos, epicentre);
                                Msg.Call(_obj, "Explode", new ExplodeData(myweight, _dist));
                                addblockvisited.Add(_pos, _dist);
                            }
                    }
                }
                // Bonuses are found through the "Pieces" layer looked up by name, and only
                // detonate-code-3 elements there are triggered.
                _push = (GlSingleton.I().GetGA()).GetLayer("Pieces").GetElementWeight(_pos);
                if (_push != 0)
                {
                    if (!bonusvisited.Contains(_pos))
                    {
                        Element _le = (GlSingleton.I().GetGA()).GetLayer("Pieces").GetElement(_pos);
                        GameObject _lo = _le.elsprite;
                        if (_lo)
                            if (_le.eldetonate == 3)
                            {
                                _dist = Vector2.Distance(_pos, epicentre);
                                Msg.Call(_lo, "Explode", new ExplodeData(myweight, _dist));
                                bonusvisited.Add(_pos, _dist);
                            }
                    }
                }
            }
            // search matching elements and call markexplode
            for (int I_9 = 0; I_9 < envdirect.Length; I_9++)
            {
                _envpos = pos + envdirect[I_9];
                _envweight = GetElementWeight(_envpos);
                // Recursion depth grows with the length of a same-weight chain, since there is one
                // nested call per linked cell.
                if ((myweight == _envweight) && (!linkvisited.Contains(_envpos)))
                {
                    MarkExplode(_envpos, linkvisited, blockvisited, addblockvisited, bonusvisited, epicentre, myweight);
                }
            }
        }
    }

    /// <summary>
    /// Each call uses fresh visited tables and resets explodeCount, with the start cell as its own
    /// epicentre, so separate explosions never share state. The tables are cleared once the fill
    /// finishes.
    /// </summary>
    public void SetExplode(Vector2 pos)
    {
        Hashtable linkvisited = new Hashtable();
        Hashtable blockvisited = new Hashtable();
        Hashtable addblockvisited = new Hashtable();
        Hashtable bonusvisited = new Hashtable();
        int weight;
        weight = GetElementWeight(pos);
        explodeCount = 0;
        MarkExplode(pos, linkvisited, blockvisited, addblockvisited, bonusvisited, pos, weight);
        GlSingleton.I().ClearHash(bonusvisited);
        GlSingleton.I().ClearHash(addblockvisited);
        GlSingleton.I().ClearHash(blockvisited);
        GlSingleton.I().ClearHash(linkvisited);
    }

    /// <summary>
    /// Same flood fill as MarkExplode but touches only pieces. Every reached piece gets Burning
    /// with a fixed extra argument of 1, and blocks and bonuses are left alone.
    /// </summary>
    public void MarkBurning(Vector2 pos, Hashtable linkvisited, Vector2 epicentre, int myweight)
    {
        if (myweight != 0)
        {
            GameObject obj = null;
            float _dist = 0.0f;
            PieceInGame _ing = null;
            Vector2 _pos;
            int _envweight = 0;
            ExplodeData _d;

            obj = GetElement(pos).elsprite;
            if (obj)
            {
                _dist = Vector2.Distance(pos, epicentre);
                _d = new ExplodeData(myweight, _dist, 1);
                Msg.Call(obj, "Burning", _d);
            }

            linkvisited.Add(pos, _dist);
            // search matching elements and call markburning
            for (int I_8 = 0; I_8 < envdirect.Length; I_8++)
            {
                _pos = pos + envdirect[I_8];
                _envweight = GetElementWeight(_pos);
                if ((myweight == _envweight) && (!linkvisited.Contains(_pos)))
                {
                    MarkBurning(_pos, linkvisited, epicentre, myweight);
                }
            }
        }
    }

    /// <summary>
    /// Starts the burning fill at the cell's own weight; an empty cell does nothing.
    /// </summary>
    public void SetBurning(Vector2 pos)
    {
        Hashtable linkvisited = new Hashtable();
        int weight;
        weight = GetElementWeight(pos);
        MarkBurning(pos, linkvisited, pos, weight);
        GlSingleton.I().ClearHash(linkvisited);
    }

    // explode all elements with the same weight

    public void SetExplodeSame(Vector2 pos)
    {
        // get Element at 'pos'
        int myweight;
        // Sends Explode to every drawn element on the board with the same weight, regardless of
        // connection. The distance is measured from pos, and GetXY turns each string key back into
        // a cell position.
        myweight = GetElementWeight(pos);
        if (myweight != 0)
        {
            Element _el = null;
            GameObject obj = null;
            float _dist = 0.0f;
            ExplodeData _d;

            //To allow changes in source array
            Hashtable _ha;
            // Enumerating a Hashtable while it changes throws, so the loop walks a copy while
            // handlers may change the live table.
            _ha = (Hashtable)RuntimeServices.Coerce(elements.Clone(), typeof(Hashtable));

            string _key;
            foreach (string __key in _ha.Keys)
            {
                _key = __key;

                _el = (Element)RuntimeServices.Coerce(_ha[_key], typeof(Element));

                if (_el != null)
                {
                    if ((_el.elweight == myweight) && (_el.elsprite))
                    {
                        Vector2 _pos2;
                        _pos2 = GetXY(_key);

                        _dist = Vector2.Distance(_pos2, pos);
                        _d = new ExplodeData(myweight, _dist, 1);
                        Msg.Call(_el.elsprite, "Explode", _d);
                    }
                }
            }
            GlSingleton.I().ClearHash(_ha);
        }
    }

    public void SetColorSame(Vector2 pos)
    {
        // get Element at 'pos'
        Element _oldel = GetElement(pos);
        // A new random weight is drawn first. For a non-empty, non-bonus cell, draws are repeated
        // until the weight differs; for example, an old weight 3 that draws 3 draws again.
        int myweight = _oldel.elweight;
        int _weight = GlSingleton.I().GetGA().GetRandomWeight2();
		
		if ((_oldel != null) && (_oldel.elweight != 0) && (_oldel.eldetonate != 3))
            while (_weight == _oldel.elweight)
                _weight = GlSingleton.I().GetGA().GetRandomWeight2();
		
        // Every drawn element with the old weight gets ChangeColor carrying the new weight and its
        // distance from pos.
        if (myweight != 0)
        {
            Element _el = null;
            GameObject obj = null;
            float _dist = 0.0f;
            ExplodeData _d;

            //To allow changes in source array
            Hashtable _ha;
            _ha = (Hashtable)RuntimeServices.Coerce(elements.Clone(), typeof(Hashtable));

            string _key;
            foreach (string __key in _ha.Keys)
            {
                _key = __key;

                _el = (Element)RuntimeServices.Coerce(_ha[_key], typeof(Element));

                if (_el != null)
                {
                    if ((_el.elweight == myweight) && (_el.elsprite))
                    {
                        Vector2 _pos2;
                        _pos2 = GetXY(_key);

                        _dist = Vector2.Distance(_pos2, pos);
                        _d = new ExplodeData(_weight, _dist, 1);
                        Msg.Call(_el.elsprite, "ChangeColor", _d);
                    }
                }
            }
            GlSingleton.I().ClearHash(_ha);
        }
    }

    // set vertical fall

    public void SetDropAll(Vector2 pos)
    {
        // Sends Pouring to every non-bonus piece with a sprite whose cell has no block in the
        // "add" sublayer. It iterates the live element table rather than a copy.
        Element _el = null;
        ExplodeData _d;
        LayerBlocks _bllr = (LayerBlocks)(GlSingleton.I().GetGA()).GetLayer("Blocks");

        Vector2 _xy;
        foreach (string key in elements.Keys)
        {
            _el = (Element)RuntimeServices.Coerce(elements[key], typeof(Element));
            if ((_el != null) && (_el.eldetonate != 3))
            {
                if (_el.elsprite)
                {
                    _xy = GetXY(key);
                    if (_bllr.GetElementWeight(_xy,"add") == 0)
                    {
                        _d = new ExplodeData(0, 0.5f, 1);
                        Msg.Call(_el.elsprite, "Pouring", _d);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Board cells are 1-based. For an 8x8 body, the loop visits (1,1) through (8,8) row by row and
    /// also refreshes the explode-weight updater per cell.
    /// </summary>
    public override void UpdateFromHashAndShow()
    {
        GameObject obj = null;
        Grower gr = null;
        for (int I_6 = 0; I_6 < bodysize.y; I_6++)
        {
            for (int I_7 = 0; I_7 < bodysize.x; I_7++)
            {
                Vector2 _xy = new Vector2((I_7 + 1), (I_6 + 1));
                int _elw = GetElementWeight(_xy);
                obj = DrawElement(_xy, _elw, false);
                elExplWeightUpd.DoOne(_xy);
                if (obj)
                {
                    // Objects tagged "nomerge" grow in over one second; every other drawn object
                    // has its renderer turned off before Merge(3) runs.
                    if (obj.tag == "nomerge")
                    {
                        gr = (Grower)obj.AddComponent("Grower");
                        gr.growtime = 1.0f;
                    }
                    else
                        obj.renderer.enabled = false;
                }
            }
        }
        Merge(3);
        FaderShower _fsh = GlSingleton.I().Get("FaderShower") as FaderShower;
        // Both the element and text anchors are faded in through the shared FaderShower, which
        // runs the coroutines.
        _fsh.StartCoroutine(_fsh.Show(elAnchor, 1.0f, 0.5f));
        _fsh.StartCoroutine(_fsh.Show(textAnchor, 1.0f, 0.5f));
    }

    public override void Main()
    {
    }

    /// <summary>
    /// Set in the constructor and used by SetElement for changed cells and by UpdateFromHashAndShow
    /// for each drawn cell.
    /// </summary>
    private ExplodeWeightUpdater elExplWeightUpd;
    private PieceManager pManager;
    private Quaternion rightRocketRotation;
    /// <summary>
    /// Running count of pieces reached in the current SetExplode, which MarkExplode uses to tag
    /// every third piece.
    /// </summary>
    public int explodeCount;
}
