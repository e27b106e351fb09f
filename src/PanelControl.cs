using System;
using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// Scrolls the editor's Blocks palette anchor (GameArea) up and down with the mouse. ElementInPanel
/// sends PanelDrag with the Mouse Y delta; one unit moves the palette by one of its cells, up
/// when the mouse goes up, and the layer's label anchor moves with it. The first and the last
/// entry report whether they are in view (CheckerUpPanel, CheckerDownPanel): while the top end
/// is visible the palette does not move down, while the bottom end is visible it does not move up.
/// </summary>
[Serializable]
public class PanelControl : MonoBehaviour
{
	private bool upStop;
	private bool downStop;

	public void OnEnable()
	{
		Msg.AddListener("PanelDrag", new MsgDelegate1(PanelDrag));
		Msg.AddListener("PanelUpStop", new MsgDelegate1(PanelUpStop));
		Msg.AddListener("PanelDownStop", new MsgDelegate1(PanelDownStop));
	}

	public void OnDisable()
	{
		Msg.RemoveListener("PanelDrag", new MsgDelegate1(PanelDrag));
		Msg.RemoveListener("PanelUpStop", new MsgDelegate1(PanelUpStop));
		Msg.RemoveListener("PanelDownStop", new MsgDelegate1(PanelDownStop));
	}

	public void PanelDrag(object delta)
	{
		float d = RuntimeServices.UnboxSingle(delta);
		if ((d < 0 && upStop) || (d > 0 && downStop)) return;
		LayerBody layer = GlSingleton.I().Get("BlocksPanel") as LayerBody;
		if (layer == null) return;
		// Cells sit elSize apart in the anchor's own space.
		Vector3 move = Vector3.up * (d * layer.elSize * Mathf.Abs(transform.lossyScale.y));
		transform.position = transform.position + move;
		if (layer.textAnchor)
			layer.textAnchor.transform.position = layer.textAnchor.transform.position + move;
	}

	public void PanelUpStop(object stop)
	{
		upStop = RuntimeServices.UnboxBoolean(stop);
	}

	public void PanelDownStop(object stop)
	{
		downStop = RuntimeServices.UnboxBoolean(stop);
	}
}
