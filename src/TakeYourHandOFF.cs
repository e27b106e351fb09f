/*
 * Locks a hierarchy against editing in the editor and unlocks it in play mode. Running in edit
 * mode, Start calls Reset, which adds this component to direct children lacking it and marks
 * children that already have it, and this object, NotEditable. In play mode RestoreEditing clears
 * this object's flags and then calls itself on each child's copy.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
[ExecuteInEditMode]
public class TakeYourHandOFF : MonoBehaviour
{
	public TakeYourHandOFF()
	{
	}

	public void Start()
	{

		if (!Application.isPlaying)
		{
			Reset();
		}
		else
		{
			RestoreEditing();
		}
	}

	[ContextMenu("Restore Editing Mode")]
	public void RestoreEditing()
	{
		gameObject.hideFlags = HideFlags.None;
		int i = transform.childCount;

		for (int _ = 0; _ < i; _++)
		{
			// Called dynamically on each direct child's copy of this component, so the restore
			// recurses down through the hierarchy.
			UnityRuntimeServices.Invoke(transform.GetChild(_).gameObject.GetComponent(typeof(TakeYourHandOFF)), "RestoreEditing", new object[0], typeof(MonoBehaviour));
		}
	}

	public void Reset()
	{
		int i = transform.childCount;

		for (int _ = 0; _ < i; _++)
		{
			// A child without the component gets one now but is not locked in this pass; only
			// children that already carry it are marked NotEditable.
			if (!Boo.Lang.Runtime.RuntimeServices.ToBool(transform.GetChild(_).GetComponent(typeof(TakeYourHandOFF))))
			{
				transform.GetChild(_).gameObject.AddComponent(typeof(TakeYourHandOFF));
			}
			else
			{
				HideFlags value = HideFlags.NotEditable;
				System.Object child = transform.GetChild(_).GetComponent(typeof(TakeYourHandOFF));
				System.Object childObject = Boo.Lang.Runtime.RuntimeServices.GetProperty(child, "gameObject");
				Boo.Lang.Runtime.RuntimeServices.SetProperty(childObject, "hideFlags", value);
				UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
				{
					new UnityRuntimeServices.MemberValueTypeChange(child, "gameObject", childObject)
				});
			}
		}

		gameObject.hideFlags = HideFlags.NotEditable;
	}

	public void Main()
	{
	}
}
