/*
 * Keeps one board layer of a grid. Each occupied cell maps to an Element instance, stored under a
 * string key made of an optional prefix plus the packed 1-based cell position. A second table maps
 * integer weights to template Elements, whose sprite and label objects live under the "DictAnchor"
 * object. Drawing clones a weight's template sprite and label, scales them by the cell size and
 * places them under the element anchor and a text anchor cloned from it. After objects change,
 * Merge asks the MeshMergerUpdater on either anchor to rebuild its combined mesh. Templates must
 * be registered through InitDict before any draw call names their weight.
 */
using System;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;
using System.Collections.Generic;

[Serializable]
public class LayerBody
{

    /// <summary>
    /// Prefix for the names of template sprite and text objects, and for the missing-weight
    /// warning.
    /// </summary>
    public string layerName;
    /// <summary>
    /// Merger on elAnchor; Merge(1) and Merge(3) call its Do.
    /// </summary>
    public MeshMergerUpdater elMeshMergerUpd;

    public GameObject elAnchor;
    /// <summary>
    /// Local positions of both anchors, taken at construction; Active(true) moves the anchors back
    /// to them.
    /// </summary>
    public Vector3 elAnchorPos;
    public Vector3 textAnchorPos;
    /// <summary>
    /// Board size in cells; valid cell coordinates run from 1 to these values inclusive.
    /// </summary>
    public Vector2 bodysize;
    /// <summary>
    /// Side length of one cell in local units; sprite scale, cell centres and label offsets are all
    /// multiples of it.
    /// </summary>
    public float elSize;
    /// <summary>
    /// When false, DrawText and DrawAloneText make no labels and Merge skips the text merger.
    /// </summary>
    public bool textLabel = false;
    /// <summary>
    /// Label corner selector read by GetLabelPosition: 1 to 4 pick a corner, any other value puts
    /// the label at the cell centre.
    /// </summary>
    public int textPos = 0;
    public float textSize = 0.12f;
    /// <summary>
    /// Factor applied to the x scale of every label object, and to textSize when GetLabelPosition
    /// allows for label width.
    /// </summary>
    public float textRatio = 0.5f;

    /// <summary>
    /// Four unit steps: left, up, right, down.
    /// </summary>
    public Vector2[] envdirect = new Vector2[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1) };

    /// <summary>
    /// Live cells: the key is eladdkey followed by GetKey(pos), and the value is the Element placed
    /// there. Two elements can share a cell when their add-keys differ.
    /// </summary>
    public Hashtable elements;

    public GameObject textAnchor;
    public MeshMergerUpdater textMeshMergerUpd;

    /// <summary>
    /// Templates keyed by integer weight; new cells copy their settings from here and clone their
    /// sprite and label.
    /// </summary>
    public Hashtable eldict;



    public Material elMaterial;
    public Material elTextMaterial;
    public int elTexX;
    public int elTexY;
    public Texture2D alltex;

    /// <summary>
    /// Order matters. The merger is added to elAnchor before InitTextLabel clones that anchor, so
    /// the clone carries its own MeshMergerUpdater for GetComponent to find. The anchor positions
    /// are read last, once the text anchor exists.
    /// </summary>
    public LayerBody(string lname, Vector2 _bodysize, GameObject _anchor, float _elementsize, Hashtable _eldict, bool _text, int _textpos)
    {
        textLabel = false;
        textPos = 0;
        textSize = 0.12f;
        textRatio = 0.5f;
        envdirect = new Vector2[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1) };
        layerName = lname;
        bodysize = _bodysize;
        elAnchor = _anchor;
        elSize = _elementsize;
        eldict = _eldict;
        textLabel = _text;
        textPos = _textpos;
        elements = new Hashtable();
        elMeshMergerUpd = (MeshMergerUpdater)elAnchor.AddComponent(typeof(MeshMergerUpdater));
        elMeshMergerUpd.Init(elMaterial);
        InitTextLabel();
        elAnchorPos = elAnchor.transform.localPosition;
        textAnchorPos = textAnchor.transform.localPosition;
    }
    
    /// <summary>
    /// Replace-or-insert: Hashtable.Add throws on a key already present, so any old entry is
    /// removed first.
    /// </summary>
    public void HashAdd(Hashtable h, object key, object val)
    {
        if (h.Contains(key)) h.Remove(key);
        h.Add(key, val);
    }
    public object HashGet(Hashtable h, object key)
    {
        if (h.Contains(key))
            return h[key];
        else return null;
    }
    /// <summary>
    /// The key uses the new element's own eladdkey, so it only replaces an element with the same
    /// prefix at that cell. With destruct set, the replaced element's Destruct runs first; the
    /// Hashtable indexer yields null for a missing key, so an empty cell is skipped.
    /// </summary>
    public virtual void SetElement(Vector2 pos, Element val, bool destruct)
    {
        string key = val.eladdkey + GetKey(pos);
        if (destruct)
        {
            Element el = (Element)elements[key];
            if (el != null)
                el.Destruct();
        }
        this.HashAdd(elements, key, val);
    }
    public void SetElement(Vector2 pos, Element val) { SetElement(pos, val, true); }
    public Element GetElement(Vector2 pos) { return GetElement(pos, ""); }
    /// <summary>
    /// Looks up the cell with the given prefix; positions outside 1..bodysize return null without
    /// touching the table.
    /// </summary>
    public Element GetElement(Vector2 pos, string addkey)
    {
        if (!ValidXY(pos)) return null;
        return (Element)this.HashGet(elements, addkey + GetKey(pos));
    }
    /// <summary>
    /// Takes a full key, prefix included, and does no bounds check.
    /// </summary>
    public Element GetRawElement(string key)
    {
        return (Element)elements[key];
    }
    /// <summary>
    /// Unknown weights log a warning and return null. SetTexture, CreateSprite and the Draw methods
    /// use the result directly, so every weight they are given must be registered.
    /// </summary>
    public Element GetDictElement(int key)
    {
        if (eldict.Contains(key))
            return (Element)eldict[key];
        else
        {
            Debug.LogWarning("In layer " + layerName + " not value " + key + " in dict"); return null;
        }
    }

    public int GetElementWeight(Vector2 pos) { return GetElementWeight(pos, ""); }
    /// <summary>
    /// A missing cell or an out-of-board position counts as weight 0.
    /// </summary>
    public int GetElementWeight(Vector2 pos, string addkey)
    {
        Element el = GetElement(pos, addkey);
        if (el != null)
            return el.elweight;
        else
            return 0;
    }

    /// <summary>
    /// True only for an existing element with non-zero weight at the full key.
    /// </summary>
    public virtual bool GetElementRawBrake(string key)
    {
        Element el = GetRawElement(key);
        if (el != null && el.elweight != 0) return true; else return false;
    }

    /// <summary>
    /// Writes to the shared template for the weight, not to placed cells.
    /// </summary>
    public void SetTexture(Texture2D _texture, int _elweight)
    {
        GetDictElement(_elweight).eltexture = _texture;
    }

    public Texture2D GetTexture(int _elweight)
    {
        return GetDictElement(_elweight).eltexture;
    }
    
    /// <summary>
    /// A cell outside the board or an empty cell inside it gives 0.
    /// </summary>
    public int GetExplWeight(Vector2 pos, string addkey)
    {
        if (!ValidXY(pos)) return 0;
        Element el = GetElement(pos, addkey);
        return el != null ? el.elexpl : 0;
    }
    
    /// <summary>
    /// Packs a 1-based cell into one number as x*256 + y, then into its decimal string: (3,5) gives
    /// 768+5 = 773, key "773". Float-to-int casts truncate, and the checked context throws
    /// OverflowException on an out-of-range cast or an overflowing sum. The round trip through
    /// GetXY holds only for y from 0 to 255.
    /// </summary>
    public static string GetKey(Vector2 pos)
    {
        int xi = checked((int)pos.x);
        int yi = checked((int)pos.y);
        return Convert.ToString(checked((xi << 8) + yi));
    }
    /// <summary>
    /// Inverse of GetKey for a key without prefix: "773" gives 773&gt;&gt;8 = 3 and 773&amp;255 =
    /// 5. A key that is not a decimal integer makes Convert.ToInt32 throw.
    /// </summary>
    public Vector2 GetXY(string key)
    {
        int intkey = Convert.ToInt32(key);
        return new Vector2(intkey >> 8, intkey & (255));
    }
    /// <summary>
    /// Inclusive 1-based bounds; fractional coordinates within the range also pass.
    /// </summary>
    public bool ValidXY(Vector2 pos)
    {
        if (pos.x < 1 || pos.x > bodysize.x ||
           pos.y < 1 || pos.y > bodysize.y)
            return false;
        else return true;
    }

    /// <summary>
    /// Centre of a cell relative to _anchor. With elSize 0.5 and pos (3,2), x grows by 2*0.5+0.25 =
    /// 1.25 and y by 1*0.5+0.25 = 0.75; z is kept.
    /// </summary>
    public Vector3 GetXYObject(Vector3 _anchor, Vector2 pos)
    {
        Vector3 objanchor = _anchor;
        objanchor.x += (pos.x - 1) * elSize + elSize * 0.5f;
        objanchor.y += (pos.y - 1) * elSize + elSize * 0.5f;
        return objanchor;
    }

    
    /// <summary>
    /// Builds a template: a Sprite named like "&lt;layer&gt;El+4" (negative weights carry their own
    /// minus sign), built from elMaterial and the texture tiling numbers. It is registered through
    /// InitElement, then stamped with sprite index, detonate, age and enable values.
    /// </summary>
    public virtual Element InitDict(int _elweight, int _elsprite, int _eldetonate, int _elage, bool _elenable, bool _collider)
    {
        string elname = layerName + "El" + (_elweight >= 0 ? "+" : string.Empty) + _elweight;
        Sprite bubble = new Sprite(elname, 1, 1, elMaterial, elTexX, elTexY, _elsprite, _collider, true);
        Element el = InitElement(_elweight, bubble);
        el.elspritenum = _elsprite;
        el.eldetonate = _eldetonate;
        el.elage = _elage;
        el.elenable = _elenable;
        return el;
    }

    /// <summary>
    /// Template objects sit under the shared "DictAnchor" at z = -1, and an ElementID component
    /// carries the weight on the sprite. A template already registered for the weight is destructed
    /// before the new one replaces it.
    /// </summary>
    public Element InitElement(int _elweight, GameObject _sprite)
    {
        _sprite.transform.parent = GlSingleton.I().GetGO("DictAnchor").transform;
        Vector3 pos = _sprite.transform.position;
        pos.z = -1; _sprite.transform.position = pos;
        ElementID elid = _sprite.AddComponent("ElementID") as ElementID;
        elid.elweight = _elweight;
        Element el = new Element(_elweight);
        el.elsprite = _sprite;
        el.eltext = InitText(_elweight);
        if (eldict[_elweight] != null) (eldict[_elweight] as Element).Destruct();
        this.HashAdd(eldict, _elweight, el);

        return el;
    }

    /// <summary>
    /// Template label showing the weight as text, parented to "DictAnchor". After the scale is
    /// forced to one, its x scale is multiplied by textRatio, so the default 0.5 halves the width.
    /// </summary>
    public GameObject InitText(int _elweight)
    {
        string elname = layerName + "Tx" + (_elweight >= 0 ? "+" : string.Empty) + _elweight;
        GameObject txobj = new SpriteText(elname, true);
        txobj.transform.parent = GlSingleton.I().GetGO("DictAnchor").transform;
        txobj.transform.localScale = Vector3.one;
        Vector3 tpos = txobj.transform.position;
        tpos.z = -1; txobj.transform.position = tpos;
        SpriteTextMesh textmesh = txobj.GetComponent("SpriteTextMesh") as SpriteTextMesh;

        textmesh.CharacterSize = textSize;
        float scale = txobj.transform.localScale.x * textRatio;
        Vector3 tscale = txobj.transform.localScale;
        tscale.x = scale;
        txobj.transform.localScale = tscale;
        textmesh.SpriteFont = GlSingleton.I().GetGF();
        textmesh.Text = string.Empty + _elweight;
        return txobj;
    }

    /// <summary>
    /// Same label build for arbitrary text and size, but left unparented.
    /// </summary>
    public GameObject InitText(string _text, float _size)
    {
        string elname = layerName+ "Tx_" + _text;
        GameObject txobj = new SpriteText(elname, true);
        Vector3 tpos = txobj.transform.position;
        tpos.z = -1; txobj.transform.position = tpos;
        SpriteTextMesh textmesh = txobj.GetComponent("SpriteTextMesh") as SpriteTextMesh;

        textmesh.CharacterSize = _size;
        float scale = txobj.transform.localScale.x * textRatio;
        Vector3 tscale = txobj.transform.localScale;
        tscale.x = scale;
        txobj.transform.localScale = tscale;
        textmesh.SpriteFont = GlSingleton.I().GetGF();
        textmesh.Text = _text;
        return txobj;
    }
    /// <summary>
    /// Like InitText(string, float), except that SpriteText is created with false as its second
    /// argument.
    /// </summary>
    public GameObject InitAloneText(string _text, float _size)
    {
        string elname = layerName + "Tx_" + _text;
        GameObject txobj = new SpriteText(elname, false);
        Vector3 tpos = txobj.transform.position;
        tpos.z = -1; txobj.transform.position = tpos;
        SpriteTextMesh textmesh = txobj.GetComponent("SpriteTextMesh") as SpriteTextMesh;

        textmesh.CharacterSize = _size;
        float scale = txobj.transform.localScale.x * textRatio;
        Vector3 tscale = txobj.transform.localScale;
        tscale.x = scale;
        txobj.transform.localScale = tscale;
        textmesh.SpriteFont = GlSingleton.I().GetGF();
        textmesh.Text = _text;
        return txobj;
    }

    /// <summary>
    /// Instantiates the template sprite for the weight of the element stored at pos and prefix,
    /// scales it by elSize and places it at the cell centre. The clone is stored back on the
    /// element. Returns null when no element is stored there.
    /// </summary>
    public GameObject CreateSprite(GameObject _anchor, Vector2 pos, string addkey)
    {

        Element element = GetElement(pos, addkey);
        if (element != null)
        {
            Element dictelement = GetDictElement(element.elweight);
            element.elsprite = (GameObject)UnityEngine.Object.Instantiate(dictelement.elsprite);
            element.elsprite.transform.localScale = element.elsprite.transform.localScale * elSize;
            // The clone has no parent yet, so the scale set above is its world scale, and Unity
            // keeps it when the parent is assigned; localPosition is then set outright.
            element.elsprite.transform.parent = _anchor.transform;
            element.elsprite.transform.localPosition = GetXYObject(Vector3.zero, pos);

            return element.elsprite;
        }
        else
            return null;
    }
    /// <summary>
    /// Same placement as CreateSprite, but from a weight alone; nothing is stored in elements.
    /// </summary>
    public GameObject CreateAloneSprite(GameObject _anchor, Vector2 pos, int _elweight)
    {
        GameObject sprite = (GameObject)UnityEngine.Object.Instantiate(GetDictElement(_elweight).elsprite);
        sprite.transform.localScale = sprite.transform.localScale * elSize;
        sprite.transform.parent = _anchor.transform;
        sprite.transform.localPosition = GetXYObject(Vector3.zero, pos);
        return sprite;
    }
    /// <summary>
    /// Places the clone at local (xy.x, xy.y, 0) under _anchor instead of at a cell centre; the
    /// three assignments set z, x and y in turn.
    /// </summary>
    public GameObject CreateAloneSpriteXY(GameObject _anchor, Vector2 xy, int _elweight)
    {
        GameObject sprite = (GameObject)UnityEngine.Object.Instantiate(GetDictElement(_elweight).elsprite);
        sprite.transform.localScale = sprite.transform.localScale * elSize;
        sprite.transform.parent = _anchor.transform;
        sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, 0);
        sprite.transform.localPosition = new Vector3(xy.x, sprite.transform.localPosition.y, sprite.transform.localPosition.z);
        sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, xy.y, sprite.transform.localPosition.z);

        return sprite;
    }
    /// <summary>
    /// Label offset from a cell centre by textPos: 1 is bottom-left raised by textSize, 2 top-left,
    /// 3 top-right, and 4 bottom-right raised by textSize. The right-side cases move left by the
    /// digit count (a minus sign counts) times textSize*textRatio. With elSize 1, textSize 0.12,
    /// ratio 0.5 and weight 25, case 3 gives (0.5-2*0.06, 0.5) = (0.38, 0.5). Each case sets z to
    /// -0.001; other textPos values give the zero vector.
    /// </summary>
    public Vector3 GetLabelPosition(int _elweight)
    {
        Vector3 labelpos=new Vector3();
        int numcount = Convert.ToString(_elweight).Length;
        float realtextSize = textSize * textRatio;
        switch (textPos)
        {
            case 1: labelpos = new Vector3((elSize * -1) * 0.5f, ((elSize * -1) * 0.5f) + textSize, 0.001f * -1); break;
            case 2: labelpos = new Vector3((elSize * -1) * 0.5f, elSize * 0.5f, 0.001f * -1); break;
            case 3: labelpos = new Vector3((elSize * 0.5f) - (numcount * realtextSize), elSize * 0.5f, 0.001f * -1); break;
            case 4: labelpos = new Vector3((elSize * 0.5f) - (numcount * realtextSize), (elSize * -1) * 0.5f + textSize, 0.001f * -1); break;
        }
        return labelpos;
    }

    /// <summary>
    /// Replaces any label on the element with a clone of its weight's template label under _anchor.
    /// The position starts from the sprite's localPosition when a sprite exists. This works because
    /// the text anchor is a clone of elAnchor under the same parent, so local coordinates line up.
    /// </summary>
    public GameObject CreateText(GameObject _anchor, Vector2 pos, string addkey)
    {
        Element element = GetElement(pos, addkey);
        if (element != null)
        {
            if (element.eltext) Object.Destroy(element.eltext);
            element.eltext = (GameObject)UnityEngine.Object.Instantiate(GetDictElement(element.elweight).eltext);
            element.eltext.transform.parent = _anchor.transform;

            
            // Prefixed elements are raised by textSize truncated to an int; with the default 0.12
            // this is 0.
            int adddist = 0;
            if (addkey != string.Empty)
                adddist = checked((int)textSize);

            if (element.elsprite) element.eltext.transform.localPosition = element.elsprite.transform.localPosition + GetLabelPosition(element.elweight) + (Vector3)new Vector2(0, adddist);
            else
                element.eltext.transform.localPosition = GetXYObject(Vector3.zero, pos) + GetLabelPosition(element.elweight) + (Vector3)new Vector2(0, adddist);

            return element.eltext;
        }
        else return null;
    }

    /// <summary>
    /// Returns null when _sprite is null or destroyed; otherwise returns a label clone offset from
    /// the sprite's local position.
    /// </summary>
    public GameObject CreateAloneText(GameObject _anchor, GameObject _sprite, int _elweight)
    {    
        GameObject txobj=null;
        if (_sprite)
        {
            txobj = (GameObject)UnityEngine.Object.Instantiate(GetDictElement(_elweight).eltext);
            txobj.transform.parent = _anchor.transform;
            txobj.transform.localPosition = _sprite.transform.localPosition + GetLabelPosition(_elweight);
        }
        return txobj;
    }

    /// <summary>
    /// Free text at local (xy.x, xy.y, 0) under _anchor, not tied to any template or cell.
    /// </summary>
    public GameObject CreateAloneTextXY(GameObject _anchor, Vector2 xy, string _text, float _size)
    {
        GameObject txobj = InitAloneText(_text, _size);
        txobj.transform.parent = _anchor.transform;
        txobj.transform.localPosition = new Vector3(txobj.transform.localPosition.x, txobj.transform.localPosition.y, 0);
        txobj.transform.localPosition = new Vector3(xy.x, txobj.transform.localPosition.y, txobj.transform.localPosition.z);
        txobj.transform.localPosition = new Vector3(txobj.transform.localPosition.x, xy.y, txobj.transform.localPosition.z);
        return txobj;
    }

    /// <summary>
    /// Clears every cell without merging and redraws each cell 1..bodysize with one weight. Both
    /// anchors are then merged once. The weight must be in eldict.
    /// </summary>
    public void FillArea(int _elweight)
    {
        ClearArea(false);
        for (int x = 0; x < bodysize.x; x++)
            for (int y = 0; y < bodysize.y; y++)
                DrawElement(new Vector2(x + 1, y + 1), _elweight, false);

        Merge(3);
    }
    public void ClearArea() { ClearArea(true); }
    public void ClearArea(bool _merge) { LayerClearArea(_merge); }
    /// <summary>
    /// Each element's Destruct runs before the table is emptied; with _merge set, both anchors are
    /// rebuilt afterwards.
    /// </summary>
    public virtual void LayerClearArea(bool _merge)
    {
        foreach (string key in elements.Keys)
            GetRawElement(key).Destruct();

        elements.Clear();
        if (_merge) Merge(3);
    }
    /// <summary>
    /// Creates a cell from the template, copying age, detonate, collapse requirement and add-key.
    /// The cell is stored, replacing any same-key element after its Destruct, and then handed to
    /// the virtual overload. The base overload ignores the start position and draws as DrawElement
    /// does.
    /// </summary>
    public GameObject FlyElement(Vector2 pos, int _elweight, bool merge, Vector2 startXY)
    {
        Element newelement = new Element(_elweight);
        Element dictelement = GetDictElement(_elweight);
        newelement.elage = dictelement.elage;
        newelement.eldetonate = dictelement.eldetonate;
        newelement.elcollapserequired = dictelement.elcollapserequired;
        newelement.eladdkey = dictelement.eladdkey;

        SetElement(pos, newelement);
        return FlyElement(pos, newelement.eladdkey, merge, (Vector3)startXY);
    }

    /// <summary>
    /// Same template copy as FlyElement. The key's prefix comes from the template's eladdkey, so
    /// the template decides which slot of the cell is filled.
    /// </summary>
    public GameObject DrawElement(Vector2 pos, int _elweight, bool merge)
    {
        Element newelement = new Element(_elweight);
        Element dictelement = GetDictElement(_elweight);
        newelement.elage = dictelement.elage;
        newelement.eldetonate = dictelement.eldetonate;
        newelement.elcollapserequired = dictelement.elcollapserequired;
        newelement.eladdkey = dictelement.eladdkey;

        SetElement(pos, newelement);
        return DrawElement(pos, newelement.eladdkey, merge);
    }

    /// <summary>
    /// Draws whatever is stored at pos and prefix; with merge set, both anchors are merged.
    /// </summary>
    public virtual GameObject DrawElement(Vector2 pos, string addkey, bool merge)
    {
        GameObject gameObject = CreateSprite(elAnchor, pos, addkey);
        DrawText(pos, addkey);
        if (merge)
            Merge(3);
        return gameObject;
    }
    public virtual GameObject FlyElement(Vector2 pos, string addkey, bool merge, Vector3 startPos)
    {
        GameObject gameObject = CreateSprite(elAnchor, pos, addkey);
        DrawText(pos, addkey);
        if (merge)
            Merge(3);
        return gameObject;
    }
    

    /// <summary>
    /// Destructs and removes the element at the full key; a missing key leaves the table as it is.
    /// Always returns null.
    /// </summary>
    public GameObject DeleteElement(Vector2 pos, string addkey, bool merge)
    {
        string key = addkey + GetKey(pos);
        if (elements[key] != null) (elements[key] as Element).Destruct();
        elements.Remove(key);
        if (merge)
            Merge(3);
        return null;
    }

    /// <summary>
    /// Unlike DrawElement, the new element replaces any same-key element without its Destruct being
    /// called, so this method leaves the old element's objects in place.
    /// </summary>
    public GameObject AddElement(Vector2 pos, int _elweight, bool merge)
    {
        Element newelement = new Element(_elweight);
        Element dictelement = GetDictElement(_elweight);
        newelement.elage = dictelement.elage;
        newelement.eldetonate = dictelement.eldetonate;
        newelement.elcollapserequired = dictelement.elcollapserequired;
        newelement.eladdkey = dictelement.eladdkey;

        SetElement(pos, newelement, false);
        return DrawElement(pos, newelement.eladdkey, merge);
    }

    /// <summary>
    /// DrawElement variant that, when a sprite was created, adds an AudioSource that does not play
    /// on awake and a Button_MouseOver component to it.
    /// </summary>
    public GameObject DrawPanelElement(Vector2 pos, int _elweight, bool merge)
    {

        Element newelement = new Element(_elweight);
        Element dictelement = GetDictElement(_elweight);
        newelement.elage = dictelement.elage;
        newelement.eldetonate = dictelement.eldetonate;
        newelement.elcollapserequired = dictelement.elcollapserequired;
        newelement.eladdkey = dictelement.eladdkey;

        SetElement(pos, newelement);

        GameObject gameObject = CreateSprite(elAnchor, pos, newelement.eladdkey);
        if (gameObject)
        {
            AudioSource overselector = gameObject.AddComponent("AudioSource") as AudioSource;
            overselector.playOnAwake = false;
            gameObject.AddComponent("Button_MouseOver");
        }
        DrawText(pos, newelement.eladdkey);
        if (merge)
            Merge(3);
        return gameObject;
    }

    /// <summary>
    /// The sprite is not recorded in elements, and merge here rebuilds only the element mesh.
    /// </summary>
    public GameObject DrawAloneElement(Vector2 pos, int _elweight, bool merge)
    {
        GameObject sprite = null;
        sprite = CreateAloneSprite(elAnchor, pos, _elweight);
        if (merge) Merge(1);
        return sprite;
    }

    public GameObject DrawAloneElementXY(Vector2 xy, int _elweight, bool merge)
    {
        GameObject sprite = null;
        sprite = CreateAloneSpriteXY(elAnchor, xy, _elweight);
        if (merge) Merge(1);
        return sprite;
    }

    /// <summary>
    /// Free sprite under "BrushAnchor" that always ends with a BoxCollider, added only when none is
    /// present. No merge is done.
    /// </summary>
    public GameObject DrawBrushElement(Vector2 xy, int _elweight)
    {
        GameObject sprite = null;
        sprite = CreateAloneSpriteXY(GlSingleton.I().GetGO("BrushAnchor"), xy, _elweight);
        BoxCollider bc= sprite.GetComponent("BoxCollider") as BoxCollider;
        if (!bc) bc= sprite.AddComponent("BoxCollider") as BoxCollider;
        return sprite;
    }

    /// <summary>
    /// Increments elcollapsecount on the shared template, so the count is kept per weight, not per
    /// cell. Draws an unrecorded, unmerged sprite 0.01 lower in z with an "_exp" name suffix. It
    /// then attaches an AudioSource and a Detonate component pointed at this layer, the weight and
    /// its sound names.
    /// </summary>
    public virtual GameObject DrawElementForExplode(Vector2 pos, int _elweight, int _epicentreWeight)
    {
        Element dictelement = GetDictElement(_elweight);
        dictelement.elcollapsecount++;
        GameObject sprite = null;
        sprite = DrawAloneElement(pos, _elweight, false);
        sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, sprite.transform.localPosition.z - 0.01f);
        sprite.name = sprite.name + "_exp";
        AudioSource overselector = sprite.AddComponent("AudioSource") as AudioSource;
        overselector.playOnAwake = false;
        Detonate det = sprite.AddComponent("Detonate") as Detonate;
        det.currentlayer = this;
        det.elweight = _elweight;
        det.soundManager = "ExplodePieceSoundManager";
        det.sndName = "PieceExplodeSound";
        
        return sprite;
    }

    /// <summary>
    /// Labels are made only while textLabel is on and the text anchor exists; otherwise this
    /// returns null.
    /// </summary>
    public GameObject DrawText(Vector2 pos, string addkey)
    {
        GameObject text = null;
        if (textLabel && textAnchor)
        {
            text = CreateText(textAnchor, pos, addkey);
        }
        return text;
    }

    public GameObject DrawAloneText(GameObject sp, int _elweight)
    {
        GameObject text = null;
        if (textLabel && textAnchor)
            text = CreateAloneText(textAnchor, sp, _elweight);
        return text;
    }

    /// <summary>
    /// Has no textLabel check, so the text is made even when labels are off; Merge(2) then merges
    /// only if textLabel is on.
    /// </summary>
    public GameObject DrawAloneTextXY(Vector2 xy, string _text, float _size, bool merge)
    {
        GameObject text = null;
        text = CreateAloneTextXY(textAnchor, xy, _text, _size);
        if (merge) Merge(2);
        return text;
    }

    /// <summary>
    /// Runs only when no text anchor exists. Instantiate copies elAnchor with its components, so
    /// the MeshMergerUpdater found on the clone is a copy of the one the constructor added. The
    /// clone shares elAnchor's parent and rotation, with local z reduced by 0.5. Its merger uses
    /// the global font's material.
    /// </summary>
    public void InitTextLabel()
    {
        if (!textAnchor)
        {
            textAnchor = (GameObject)UnityEngine.Object.Instantiate(elAnchor);
            textAnchor.transform.parent = elAnchor.transform.parent;
            textAnchor.transform.localPosition = elAnchor.transform.localPosition - Vector3.forward * 0.5f;
            textAnchor.transform.rotation = elAnchor.transform.rotation;

            textAnchor.name = "Text" + elAnchor.name;
            elTextMaterial = GlSingleton.I().GetGF().material;
            textMeshMergerUpd = (MeshMergerUpdater)textAnchor.GetComponent(typeof(MeshMergerUpdater));
            textMeshMergerUpd.Init(elTextMaterial);
        }

    }
    /// <summary>
    /// Makes labels for every element that has a sprite but no label, finding its cell by stripping
    /// the add-key from its key: prefix "add" and key "add773" give "773", then (3,5). The text
    /// mesh is merged, and the text anchor's active state is then set to match elAnchor, so a
    /// hidden layer keeps its labels hidden.
    /// </summary>
    public virtual void ShowText()
    {
        if (textAnchor)
        {
            textLabel = true;
            textAnchor.SetActiveRecursively(true);
            foreach (string key in elements.Keys)
            {
                Element el = (Element)elements[key];
                string realkey;
                if (el.eladdkey != string.Empty)
                    realkey = key.Replace(el.eladdkey, string.Empty);
                else realkey = key;
                if (el.elsprite && !el.eltext)
                    CreateText(textAnchor, GetXY(realkey), el.eladdkey);
            }

            textMeshMergerUpd.Do();
            textAnchor.SetActiveRecursively(elAnchor.active);
        }
    }

    /// <summary>
    /// Clearing textLabel makes later DrawText calls and text merges skip.
    /// </summary>
    public void HideText()
    {
        if (textAnchor)
        {
            textLabel = false;
            textAnchor.SetActiveRecursively(false);
        }
    }
    public bool GetActive() { return elAnchor.active; }
    /// <summary>
    /// The text anchor follows only while labels are on. Activating also moves both anchors back to
    /// the positions recorded at construction.
    /// </summary>
    public void Active(bool state)
    {
        if (textLabel) textAnchor.SetActiveRecursively(state);
        elAnchor.SetActiveRecursively(state);
        if (state)
        {
            elAnchor.transform.localPosition = elAnchorPos;
            textAnchor.transform.localPosition = textAnchorPos;
        }
    }

    /// <summary>
    /// Keys must be full string keys in the elements format, and values boxed ints. Existing
    /// elements only get their weight changed, with no redraw. Missing keys get a bare Element of
    /// that weight with no sprite.
    /// </summary>
    public void SetWeightMatrix(Hashtable wt)
    {
        foreach (object key in wt.Keys)
        {
            if (elements.Contains(key))
                GetRawElement((string)key).elweight = (int)wt[key];
            else
                elements.Add(key, new Element((int)wt[key]));
        }

    }
    public Hashtable GetWeightMatrix()
    {
        return GetWeightHash();
    }
    /// <summary>
    /// Returns a new table mapping each full key to its weight; later weight changes do not reach
    /// it.
    /// </summary>
    public virtual Hashtable GetWeightHash()
    {
        Hashtable weightMatrix = new Hashtable();
        foreach (object key in elements.Keys)
            weightMatrix.Add(key, ((Element)elements[key]).elweight);
        return weightMatrix;
    }

    /// <summary>
    /// Same snapshot, but holding each element's elexpl.
    /// </summary>
    public Hashtable GetExplWeightMatrix()
    {
        Hashtable weightMatrix = new Hashtable();
        foreach (object key in elements.Keys)
            weightMatrix.Add(key, ((Element)elements[key]).elexpl);
        return weightMatrix;
    }


    /// <summary>
    /// Empty hooks in this class.
    /// </summary>
    public virtual void CollapseInc(int _elweight) { }

    public virtual void CheckEndLevel() { }
    public void UpdateFromHash()
    {
        UpdateFromHashAndShow();
    }
    /// <summary>
    /// Rebuilds the board in row order from the weights in the plain slot, using 0 where a cell is
    /// empty. Each DrawElement call replaces the element with a fresh one from the template, so
    /// only the weight survives, and weight 0 needs a template. Each sprite's renderer is switched
    /// off unless it is tagged "nomerge". Both anchors are then merged and faded in through the
    /// FaderShower's Show coroutine with arguments 1 and 0.5.
    /// </summary>
    public virtual void UpdateFromHashAndShow()
    {
        GameObject gameObject = null;
        Vector2 pos = new Vector2();
        int _elweight = 0;
        for (int y = 0; y < bodysize.y; y++)
            for (int x = 0; x < bodysize.x; x++)
            {
                pos = new Vector2(x + 1, y + 1);
                _elweight = GetElementWeight(pos, string.Empty);
                gameObject = DrawElement(pos, _elweight, false);
                if (gameObject)
                {
                    if (gameObject.tag == "nomerge")
                    {
                        continue;
                    }
                    gameObject.renderer.enabled = false;
                }
            }
        Merge(3);
        (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine_Auto((GlSingleton.I().Get("FaderShower") as FaderShower).Show(elAnchor, 1, 0.5f));
        (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine_Auto((GlSingleton.I().Get("FaderShower") as FaderShower).Show(textAnchor, 1, 0.5f));
        }

    public void UpdateFromHashAdd()
    {
        // The UpdateAddLayer component added here is given this layer.
        UpdateAddLayer uplayer = (UpdateAddLayer)elAnchor.AddComponent("UpdateAddLayer");
        uplayer.currentlayer = this;
    }

    /// <summary>
    /// Redraws one row y = row: the plain slot always, then the "add"-prefixed weight when
    /// non-zero, stored under its template's add-key. Nothing is merged; callers must call Merge.
    /// </summary>
    public void UpdateRowFromHash(int row)
    {
        Vector2 pos;
        int _elweight;
        for (int x = 0; x < bodysize.x; x++)
        {
            pos = new Vector2(x + 1, row);
            _elweight = GetElementWeight(pos, string.Empty);
            DrawElement(pos, _elweight, false);
            _elweight = GetElementWeight(pos, "add");
            if (_elweight != 0)
                DrawElement(pos, _elweight, false);
        }
    }
    /// <summary>
    /// Base version moves nothing and returns the zero vector.
    /// </summary>
    public virtual Vector2 MoveElement(Vector2 pos, string addkey, Vector2 targetPos)
    { 
        Vector2 res=new Vector2();
        return res; 
    }

    /// <summary>
    /// Inverse of GetXYObject, rounded to the nearest cell: x 1.25 with elSize 0.5 gives
    /// (1.25-0.25)/0.5+1 = 3. The result may lie outside the board.
    /// </summary>
    public Vector2 GetCRObject(Vector3 vector)
    {
        Vector2 sc;
        sc.x = Mathf.Round((vector.x - (elSize * 0.5f)) / elSize + 1);
        sc.y = Mathf.Round((vector.y - (elSize * 0.5f)) / elSize + 1);
        return sc;
    }
    /// <summary>
    /// 1 merges the element mesh, 2 the text mesh when labels are on, and any other value both.
    /// </summary>
    public void Merge(int targetMerger)
    {
        switch (targetMerger)
        {
            case 1: elMeshMergerUpd.Do(); break;
            case 2: if (textLabel) textMeshMergerUpd.Do(); break;
            default: elMeshMergerUpd.Do(); if (textLabel) textMeshMergerUpd.Do(); break;

        }
        
    }

    public virtual void Main() {}
}
