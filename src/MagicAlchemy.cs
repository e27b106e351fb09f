/*
 * Runs the area effect that MagicAction attaches for artType 2. Start freezes the device, shrinks
 * it over 0.5 s and finds the board cell under it through the pieces layer's anchor. It then
 * spawns a particle object, plays the enable sound and launches DoMagic. DoMagic disperses
 * elements around that cell and its 20 offsets, one per frame, and waits 2 s. DestroyNow then
 * removes the particles, sends "GameModeOn" and hands teardown to MagicAction.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MagicAlchemy : MonoBehaviour
{
    public string enableSound = "MD3EnableSound";
    public MagicAction magicAction;
    public int fps = 50;
    private LayerPieces layerPieces;
    private float dTime;
    private Vector2 startvCR;
    /// <summary>
    /// The first 8 entries are the 3×3 ring around the cell. The last 12 complete a 5×5 square
    /// minus its four corners: 25 − 4 − 9 = 12.
    /// </summary>
    private Vector2[] directionDestruct = new[] { new Vector2(-1, -1), new Vector2(-1,0 ), new Vector2(-1,1 ), new Vector2( 0,1 ), new Vector2(1,1 ), new Vector2(1,0 ), new Vector2(1,-1 ), new Vector2(0,-1 ), new Vector2(-2,-1 ), new Vector2(-2,0 ), new Vector2(-2,1 ), new Vector2(-1,2 ), new Vector2(0,2 ), new Vector2(1,2 ), new Vector2(2,1 ), new Vector2(2,0 ), new Vector2(2,-1 ), new Vector2(1,-2 ), new Vector2(0,-2 ), new Vector2(-1,-2 ) };
    private GameObject effectPrefab;

    public IEnumerator Start()
    {
        // Stops cursor tracking and click handling, so another click cannot attach a second
        // effect.
        this.magicAction.followCursor = false;
        this.layerPieces = (LayerPieces)GlSingleton.I().GetGA().GetLayer("Pieces");
        iTween.scaleTo(
            gameObject,
            new Hashtable
                {
                    {"time", 0.5F},
                    {"scale", new Vector3(0.05f, 0.05f, 0.05f)},
                    {"transition", "linear"}
                }
            );
        Vector3 vCR = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position);
        startvCR = layerPieces.GetCRObject(vCR);
        effectPrefab = Instantiate(GlSingleton.I().GetGO("BombParticleGreen"), transform.position, transform.rotation) as GameObject;
        PlayEnableSound();
        // With fps at 50 this is 0.02 s.
        dTime = 1.0f / fps;
        StartCoroutine(DoMagic());
        // Start keeps running alongside DoMagic and sets z to -1 once the 0.5 s shrink ends.
        yield return new WaitForSeconds(0.5f);
        var vPos = this.gameObject.transform.position;
        vPos.z = -1;
        this.gameObject.transform.position = vPos;
        yield return 0;
    }

    public void PlayEnableSound()
    {
        (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, enableSound);
    }

    public IEnumerator DoMagic()
    {
        // Paired with "GameModeOn" in DestroyNow, so the whole effect runs with game mode off.
        Msg.Call("GameModeOff");
        GlSingleton.I().GetGA().DisperseAroundElements(startvCR);
        yield return null;
        Vector2 cr;
        // Yielding once per cell spreads the work over 21 frames: the start cell, 8 inner cells,
        // then 12 outer ones.
        for (int i = 0; i < 8; i++)
        {
            cr = startvCR + directionDestruct[i];
            GlSingleton.I().GetGA().DisperseAroundElements(cr);
            yield return null;
        }
        for (int i = 8; i < directionDestruct.Length; i++)
        {
            cr = startvCR + directionDestruct[i];
            GlSingleton.I().GetGA().DisperseAroundElements(cr);
            yield return null;
        }
        yield return new WaitForSeconds(2);
        DestroyNow();
        yield return 0;
    }

    public void DestroyNow()
    {
        Destroy(effectPrefab);
        Msg.Call("GameModeOn");
        // Runs on MagicAction, which destroys the shared object and this component with it.
        magicAction.StartCoroutine(magicAction.DestroyDevice());
    }
}
