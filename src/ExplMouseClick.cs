/// <summary>
/// On a mouse press, places the particle object stored under "aniButtonExpl" near the object stored
/// under "Cursor" and emits one burst. Both objects come from GlSingleton by key, and only x and y
/// are moved.
/// </summary>
[System.Serializable]
public class ExplMouseClick : UnityEngine.MonoBehaviour
{
    public void OnMouseDown ()
    {
        GlSingleton instance = GlSingleton.I();
        UnityEngine.GameObject aniExplosion = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(instance.Get("aniButtonExpl"), typeof(UnityEngine.GameObject))));
        UnityEngine.GameObject cursor = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(instance.Get("Cursor"), typeof(UnityEngine.GameObject))));
        float j = cursor.transform.position.x;
        // Offsets left by 0.2 and up by 0.2: a cursor at (1, 2) puts the explosion at x 0.8, y
        // 2.2, with z unchanged.
        float i = j - 0.2F;
        UnityEngine.Vector3 explosionPosX = aniExplosion.transform.position;
        explosionPosX.x = i;
        aniExplosion.transform.position = explosionPosX;
        float y = cursor.transform.position.y;
        float offsetY = y + 0.2F;
        UnityEngine.Vector3 explosionPosY = aniExplosion.transform.position;
        explosionPosY.y = offsetY;
        aniExplosion.transform.position = explosionPosY;
        // Emitting comes after both position writes, so the burst starts at the new spot.
        aniExplosion.particleEmitter.Emit();
    }
    
    public void Main ()
    {
    }
}
