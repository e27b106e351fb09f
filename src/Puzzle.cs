/*
 * Controls one piece of a grid puzzle, where each piece knows the cell it belongs in (num) and the
 * grid cell it sits in now (pos). Helper methods convert between a cell index, grid coordinates
 * and a local position under the PuzzleArea grid. Init places the piece at a given cell or a
 * random free one, and records cell to piece in the area's hashPos. A first click selects a piece
 * and a second click asks the area to swap two pieces. Fly moves a piece to its cell, and once it
 * is in place CalcMask gives it an edge mask and UpDown(false) stops it taking clicks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Puzzle : MonoBehaviour
{
    public Sprite sp;
    public int num;
    public bool act;
    public Vector2 pos;
    /// <summary>
    /// Movement component added to the sprite while the piece is active and destroyed once the
    /// piece is placed.
    /// </summary>
    private PuzzleUpDown ud;
    private AudioSource snd;
    /// <summary>
    /// Shared by all pieces: counts how many times RndPos has sent ReInitPuzzle.
    /// </summary>
    public static int count;

    /// <summary>
    /// Resets the sprite to mask[0]. If the piece is in place, it is deactivated and gets mask 1 to
    /// 9, picked as 1 + column class + 3 × row class, where each class is first, middle or last.
    /// For example, the middle of the top row gets mask[2]. Returns 0 on every path.
    /// </summary>
    public int CalcMask()
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        sp.SetMask(pa.mask[0]);
        if (Check())
        {
            UpDown(false);
            if (pos.x == 0)
            {
                if (pos.y == 0)
                {
                    sp.SetMask(pa.mask[1]);
                    return 0;
                }
                else if (pos.y == pa.sz.y-1)
                {
                    sp.SetMask(pa.mask[7]);
                    return 0;
                }
                else
                {
                    sp.SetMask(pa.mask[4]);
                    return 0;
                }
            }
            else if (pos.x == pa.sz.x-1)
            {
                if (pos.y == 0)
                {
                    sp.SetMask(pa.mask[3]);
                    return 0;
                }
                else if (pos.y == pa.sz.y-1)
                {
                    sp.SetMask(pa.mask[9]);
                    return 0;
                }
                else
                {
                    sp.SetMask(pa.mask[6]);
                    return 0;
                }
            }
            else if (pos.y == 0)
            {
                sp.SetMask(pa.mask[2]);
                return 0;
            }
            else if (pos.y == pa.sz.y-1)
            {
                sp.SetMask(pa.mask[8]);
                return 0;
            }
            else
                sp.SetMask(pa.mask[5]);
        }
        return 0;
    }

    /// <summary>
    /// A piece is in place when its own index equals the index of the cell it occupies.
    /// </summary>
    public bool Check()
    {
        if (num == PosToNum())
            return true;
        return false;
    }

    /// <summary>
    /// The target comes from the field pos, so pos must already hold the destination cell. The
    /// local pos declared below hides that field and only sets the sprite's depth to z.
    /// </summary>
    public IEnumerator Fly(int z)
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        int z0 = z;
        Vector3 pos = sp.transform.localPosition;
        pos.z = z0;
        sp.transform.localPosition = pos;
        Vector3 target = PosToXY();
        pa.hashPos[PosToNum()] = num;
        iTween.moveTo((GameObject)sp, new Hashtable { {"time", 0.1f}, {"position", target}, {"transition", "easeInCubic"} });
        if (Check())
        {
            yield return new WaitForSeconds(0.2f);
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject,"PuzzleInPlaceSound");
            // In-place effect: a star one unit nearer in z, removed after one second.
            GameObject go = Instantiate(pa.star, sp.transform.position, sp.transform.rotation) as GameObject;
            go.tag = "nomerge";
            go.transform.parent = sp.transform.parent;
            go.transform.localPosition = target;
            float z1 = go.transform.localPosition.z-1;
            Vector3 pos0 = go.transform.localPosition;
            pos0.z = z1;
            go.transform.localPosition = pos0;
            yield return new WaitForSeconds(1);
            Destroy(go);
        }
        yield return null;
    }

    public void OnMouseDown()
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        // Does nothing once the piece is placed, because act is then false.
        if (act)
            if (pa.actCell < 0)
            {
                sp.SetMask(pa.mask[10]);
                // Remembers the selected piece until the next click starts a swap.
                pa.actCell = num;
                (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject,"ButtonClickSound");
                pa.meshMergerUpd.Do();
            }
            else
            {
                (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject,"PuzzleFlySound");
                // Runs on the area, so the swap does not depend on this component.
                pa.StartCoroutine(pa.Swap(pa.actCell, num));
            }
    }

    public void Init(Sprite sprite, int n)
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        num = n;
        sp = sprite;
        sp.transform.parent = pa.grid.transform;
        sp.transform.localPosition = RndPos();
        UpDown(true);
    }

    /// <summary>
    /// Dictionary.Add throws if cell p is already recorded. A piece that starts in its own cell is
    /// finished at once.
    /// </summary>
    public void Init(Sprite sprite, int p, int n)
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        num = n;
        sp = sprite;
        sp.transform.parent = pa.grid.transform;
        sp.transform.localPosition = NumToXY(p);
        pa.hashPos.Add(p,n);
        if (n == p)
            CalcMask();
        else
            UpDown(true);
    }

    /// <summary>
    /// Draws cells from 0 to max, rejecting the piece's own cell and occupied cells. For example,
    /// on a 3×3 grid max is 8. If the piece numbered 8 draws 8, it sends ReInitPuzzle and returns
    /// that cell without recording it in hashPos.
    /// </summary>
    public Vector3 RndPos()
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        int max = (int)(pa.sz.x*pa.sz.y-1);
        int r = UnityEngine.Random.Range(0, max+1);
        while(r == num || pa.hashPos.ContainsKey(r))
            if (num == max && r == num)
            {
                count++;
                if (Stat.isLog) Debug.Log("@ ReInitPuzzle: "+count);
                Msg.Call("ReInitPuzzle");
                return NumToXY(r);
            }
            else
                r = UnityEngine.Random.Range(0, max+1);
        pa.hashPos.Add(r,num);
        return NumToXY(r);
    }

    /// <summary>
    /// For example, with sz.x = 4 and n = 6, pos becomes (2, 1).
    /// </summary>
    public Vector3 NumToXY(int n)
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        pos.x = n % pa.sz.x;
        pos.y = Mathf.Floor( n / pa.sz.x);
        return PosToXY();
    }

    public Vector3 PosToXY()
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        // Cell centres, with y going downwards. For example, (2, 1) maps to (2.5·scale.x,
        // −1.5·scale.y, 0).
        return new Vector3((this.pos.x+0.5f)*pa.scale.x, (this.pos.y+0.5f)*-1*pa.scale.y, 0);
    }

    public int PosToNum()
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        // This reverses NumToXY, so (2, 1) with sz.x = 4 gives back 6.
        return (int) (this.pos.x + this.pos.y*pa.sz.x);
    }

    public void UpDown(bool a)
    {
        PuzzleArea pa = GlSingleton.I().GetPA() as PuzzleArea;
        act = a;
        if (act)
        {
            sp.SetMask(pa.mask[0]);
            ud = sp.AddComponent("PuzzleUpDown") as PuzzleUpDown;
            snd = sp.AddComponent("AudioSource") as AudioSource;
        }
        else
        {
            // Removing the collider stops Unity from sending OnMouseDown to the sprite.
            if (ud) Destroy(ud);
            if (sp) 
            {
                Collider c = sp.collider as Collider;
                if (c) Destroy(c);
            }
        }
    }
}
