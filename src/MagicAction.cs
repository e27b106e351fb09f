/*
 * Turns a picked artifact into a device that follows the cursor, then applies or discards it on a
 * click. Start registers "MagicDevice" as true and destroys any MagicPick on the same object. It
 * then picks a sound from artType and loops it once the audio source is idle. While followCursor
 * is set, Update tracks the mouse, and right-click or Escape discards the device. A left click
 * either discards it over a menu, quest or border target or attaches the effect component for
 * artType. Both teardown coroutines share iDie, so only the first to start does the work.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MagicAction : MonoBehaviour
{
    /// <summary>
    /// Selects both the sound in ArtifactInit and the effect in OnMouseDown; values outside 0–11
    /// get no sound and no effect component.
    /// </summary>
    public int artType;
    /// <summary>
    /// Both teardown paths call UnpickArtifact on this without a null check, so it must be assigned
    /// before either runs.
    /// </summary>
    public MagicPick picker;
    public string artSound;
    /// <summary>
    /// Gates both cursor tracking in Update and click handling in OnMouseDown; an effect such as
    /// MagicAlchemy clears it to freeze the device in place.
    /// </summary>
    public bool followCursor = true;
    private Camera cam;
    /// <summary>
    /// Set at the start of either teardown, so any later teardown call only yields.
    /// </summary>
    public bool iDie = false;

    public void OnEnable()
    {
        // Both messages route to the forced teardown, which differs from DestroyDevice only by
        // sending "WaitAndDropMagicDevice".
        Msg.AddListener("DropMagicDevice", new MsgDelegate(this.DropMagicDevice));
        Msg.AddListener("ForcedHide", new MsgDelegate(this.DropMagicDevice));
    }

    public void OnDisable()
    {
        Msg.RemoveListener("DropMagicDevice", new MsgDelegate(this.DropMagicDevice));
        Msg.RemoveListener("ForcedHide", new MsgDelegate(this.DropMagicDevice));
    }

    public void DropMagicDevice()
    {
        // Runs as a coroutine because teardown waits one frame before reregistering and
        // destroying.
        StartCoroutine(DestroyDeviceForced());
    }

    public IEnumerator DestroyDeviceForced()
    {
        if (!iDie)
        {
            // Set before the yield, so a second message arriving during the waited frame finds
            // iDie true and does nothing.
            iDie = true;
            picker.UnpickArtifact();
            var vPos = this.gameObject.transform.position;
            vPos.z = -1;
            this.gameObject.transform.position = vPos;
            // One frame passes between unpicking and the "MagicDevice" reregistration and
            // destruction.
            yield return 0;
            GlSingleton.I().ReReg("MagicDevice", false);
            Msg.Call("WaitAndDropMagicDevice");
            Destroy(gameObject);
        }
        yield return 0;
    }

    /// <summary>
    /// Types 0, 2, 3 and 8 get named sounds. Every other value gets string.Empty, including
    /// negatives and values above 11, and Start then plays nothing; for example, artType 5 gives no
    /// sound.
    /// </summary>
    public void ArtifactInit(int arttype)
    {
        switch (arttype)
        {
            case 0:
                artSound = "MD1FonSound";
                break;
            case 1:
                artSound = string.Empty;
                break;
            case 2:
                artSound = "MD3FonSound";
                break;
            case 3:
                artSound = "MD4FonSound";
                break;
            case 4:
                artSound = string.Empty;
                break;
            case 5:
                artSound = string.Empty;
                break;
            case 6:
                artSound = string.Empty;
                break;
            case 7:
                artSound = string.Empty;
                break;
            case 8:
                artSound = "MD9FonSound";
                break;
            case 9:
                artSound = string.Empty;
                break;
            case 10:
                artSound = string.Empty;
                break;
            case 11:
                artSound = string.Empty;
                break;
            default:
                artSound = string.Empty; 
                break;
        }
    }

    public IEnumerator Start()
    {
        GlSingleton.I().ReReg("MagicDevice", true);
        cam = (Camera)GlSingleton.I().Get("Camera");
        // Destroys any MagicPick on this object; the picker field is not touched and is still used
        // at teardown.
        var pick = this.gameObject.GetComponent(typeof(MagicPick)) as MagicPick;
        if (pick)
            Destroy(pick);
        ArtifactInit(artType);
        var audio = this.gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
        if (!audio)
            audio = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        gameObject.audio.playOnAwake = false;
        // Polls every 10 ms until the source stops playing, then sets loop before SoundUtils
        // plays; if the source never stops, the sound never starts.
        if (artSound != string.Empty)
        {
            while (audio.isPlaying)
            {
                yield return new WaitForSeconds(0.01F);
            }
            audio.loop = true;
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, artSound);
        }
        yield return 0;
    }

    public void Update()
    {
        if (followCursor)
        {
            // Discards through the message-free teardown; the position update below still runs
            // this frame.
            if (Input.GetMouseButtonUp(1) || Input.GetKeyDown(KeyCode.Escape))
            {
                StartCoroutine(DestroyDevice());
            }
            // The z from ScreenToWorldPoint is replaced so the device keeps its current depth.
            var vPos = cam.ScreenToWorldPoint(Input.mousePosition);
            vPos.z = this.transform.position.z;
            this.transform.position = vPos;
        }
    }

    /// <summary>
    /// Called on right-click, Escape or a click on a drop target, and by effect components such as
    /// MagicAlchemy when they finish.
    /// </summary>
    public IEnumerator DestroyDevice()
    {
        if (!iDie)
        {
            iDie = true;
            picker.UnpickArtifact();
            var vPos = this.gameObject.transform.position;
            vPos.z = -1;
            this.gameObject.transform.position = vPos;
            yield return 0;
            GlSingleton.I().ReReg("MagicDevice", false);
            Destroy(gameObject);
        }
        yield return 0;
    }

    /// <summary>
    /// Casts a ray through the cursor and stops at the first hit that matches a target. A menu or
    /// quest hit also opens that panel. Returns false when nothing is hit or no name matches.
    /// RaycastAll hits come in no guaranteed order, so with several targets under the cursor the
    /// one acted on depends on array order.
    /// </summary>
    public bool CheckDrop()
    {
        bool hitTarget = false;
        var cam = (Camera)GlSingleton.I().Get("Camera");
        RaycastHit[] hitInfo;
        string objName;
        GameObject objResult;
        Button_Abort abortScript;
        Button_Help questScript;
        hitInfo = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
        foreach (var raycastHit in hitInfo)
        {
            objName = raycastHit.transform.gameObject.name;
            if (objName == "Button_Menu")
            {
                // Finds the button by its scene path rather than using the hit object; if that
                // lookup or component fails, nothing opens but the hit still counts.
                objResult = GameObject.Find("M_Cons_Match3/Button_Menu");
                abortScript = null;
                if (objResult)
                    abortScript = objResult.GetComponent("Button_Abort") as Button_Abort;
                if (abortScript)
                    abortScript.ShowMenu();
                hitTarget = true;
                break;
            }
            if (objName == "Button_Quest")
            {
                objResult = GameObject.Find("M_Cons_Match3/Button_Quest");
                questScript = null;
                if (objResult)
                    questScript = objResult.GetComponent("Button_Help") as Button_Help;
                if (questScript)
                    questScript.ShowHelp();
                hitTarget = true;
                break;
            }
            if (objName.StartsWith("Border_MDD0"))
            {
                hitTarget = true;
                break;
            }
        }
        return hitTarget;
    }

    public void OnMouseDown()
    {
        if (followCursor)
        {
            // CheckDrop has already opened any menu or help panel, so here a hit only decides
            // whether to discard the device.
            if (CheckDrop())
            {
                StartCoroutine(DestroyDevice());
            }
            else
            {
                // Each case attaches the effect by name and gives it this instance; MagicAlchemy,
                // for example, uses that link to clear followCursor and later call DestroyDevice.
                switch (artType)
                {
                    case 0:
                        var magicBlizzard = gameObject.AddComponent("MagicBlizzard") as MagicBlizzard;
                        magicBlizzard.magicAction = this;
                        break;
                    case 1:
                        var magicSword = gameObject.AddComponent("MagicSword") as MagicSword;
                        magicSword.magicAction = this;
                        break;
                    case 2:
                        var magicAlchemy = gameObject.AddComponent("MagicAlchemy") as MagicAlchemy;
                        magicAlchemy.magicAction = this;
                        break;
                    case 3:
                        var magicTorch = gameObject.AddComponent("MagicTorch") as MagicTorch;
                        magicTorch.magicAction = this;
                        break;
                    case 4:
                        var magicFan = gameObject.AddComponent("MagicFan") as MagicFan;
                        magicFan.magicAction = this;
                        break;
                    case 5:
                        var magicClower = gameObject.AddComponent("MagicClower") as MagicClower;
                        magicClower.magicAction = this;
                        break;
                    case 6:
                        var magicVoodoo = gameObject.AddComponent("MagicVoodoo") as MagicVoodoo;
                        magicVoodoo.magicAction = this;
                        break;
                    case 7:
                        var magicRainbow = gameObject.AddComponent("MagicRainbow") as MagicRainbow;
                        magicRainbow.magicAction = this;
                        break;
                    case 8:
                        var magicHoney = gameObject.AddComponent("MagicHoney") as MagicHoney;
                        magicHoney.magicAction = this;
                        break;
                    case 9:
                        var magicMaple = gameObject.AddComponent("MagicMaple") as MagicMaple;
                        magicMaple.magicAction = this;
                        break;
                    case 10:
                        var magicInJan = gameObject.AddComponent("MagicInJan") as MagicInJan;
                        magicInJan.magicAction = this;
                        break;
                    case 11:
                        var magicWind = gameObject.AddComponent("MagicWind") as MagicWind;
                        magicWind.magicAction = this;
                        break;
                }
                // Sent for every artType, even one outside 0–11 for which no component was added.
                Msg.Call("SetMinCharge", artType);
            }
        }
    }
}
