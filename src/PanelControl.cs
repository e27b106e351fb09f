using System;
using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// Scrolls the editor's Blocks palette anchor (GameArea) up and down with the mouse. ElementInPanel
/// sends PanelDrag with the Mouse Y delta; one unit moves the palette by one of its cells, up
/// when the mouse goes up, and the layer's label anchor moves with it. The rows are laid out
/// upwards from the anchor, so the first entry is the lower end and the last the upper end; both
/// report whether they are in view (CheckerUpPanel, CheckerDownPanel): while the lower end is
/// visible the palette does not move up, while the upper end is visible it does not move down.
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
		if ((d > 0 && upStop) || (d < 0 && downStop)) return;
		LayerBody layer = GlSingleton.I().Get("BlocksPanel") as LayerBody;
		if (layer == null) return;
		// Cells sit elSize apart in the anchor's own space.
		Vector3 move = Vector3.up * (d * layer.elSize * Mathf.Abs(transform.lossyScale.y));
		transform.position = transform.position + move;
		// The editor's Blocks window activates the layer on every GUI pass, which puts the anchors
		// back to the layer's saved places, so the scrolled places are saved there.
		layer.elAnchorPos = transform.localPosition;
		if (layer.textAnchor)
		{
			layer.textAnchor.transform.position = layer.textAnchor.transform.position + move;
			layer.textAnchorPos = layer.textAnchor.transform.localPosition;
		}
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
