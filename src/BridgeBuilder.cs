/*
 * Update rebuilds only when the piece, its end or isDown differ from the values ForceBuild last
 * stored, or when the deck is gone. ForceBuild destroys the old Deck child and lays planks along a
 * bowed path between the two ends. It stores those values first because DeckPoint reads them.
 */
using System;
using UnityEngine;

// Lays a bridge deck of planks from this piece to its far end (the "Ex-Bridge_Out" end): hanging down when isDown,
// arched up otherwise. Rebuilt while enabled whenever an end moves (editor); built once by ForceBuild (game).
[Serializable]
public class BridgeBuilder : MonoBehaviour
{
	public Transform endPoint;
	public GameObject plank;
	public float plankLength = 52f;
	public float sag = 0.1f;
	public bool isDown;
	private Transform deck;
	private Vector3 lastStart;
	private Vector3 lastEnd;
	private bool lastDown;

	public virtual void Update()
	{
		if (endPoint == null) return;
		if (deck == null || transform.position != lastStart || endPoint.position != lastEnd || isDown != lastDown) ForceBuild();
	}

	public virtual void ForceBuild()
	{
		if (endPoint == null) return;
		if (deck != null) Destroy(deck.gameObject);
		lastStart = transform.position;
		lastEnd = endPoint.position;
		lastDown = isDown;
		deck = new GameObject("Deck").transform;
		deck.position = lastStart;
		deck.parent = transform;
		float span = Vector3.Distance(lastStart, lastEnd);
		// Planks round to the nearest whole count, with at least one: a span of 130 gives
		// floor(2.5 + 0.5) = 3, and a span of 10 gives 1.
		int count = Mathf.Max(1, (int)Mathf.Floor(span / plankLength + 0.5f));
		for (int i = 0; i < count; i++) {
			Vector3 a = DeckPoint((float)i / count, span);
			Vector3 b = DeckPoint((float)(i + 1) / count, span);
			Vector3 along = b - a;
			GameObject piece = plank != null ? Instantiate(plank) as GameObject : new GameObject("Plank");
			if (plank == null) ((BoxCollider)piece.AddComponent(typeof(BoxCollider))).size = new Vector3(plankLength, 1, 1);
			piece.transform.position = (a + b) * 0.5f;
			piece.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(along.y, along.x) * Mathf.Rad2Deg, Vector3.forward);
			Vector3 scale = piece.transform.localScale;
			scale.x *= along.magnitude / plankLength;
			piece.transform.localScale = scale;
			piece.transform.parent = deck;
		}
	}

	private Vector3 DeckPoint(float t, float span)
	{
		// The bow is sag × span × sin(πt), which is zero at both ends: at mid-span of a 130 span
		// with sag 0.1 it lifts or drops the deck by 13.
		return Vector3.Lerp(lastStart, lastEnd, t) + Vector3.up * ((isDown ? -1 : 1) * sag * span * Mathf.Sin(Mathf.PI * t));
	}
}
