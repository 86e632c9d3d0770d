// Replaces the NGUI UI kit's layout parts (UIGrid, UIPanel, UIScrollView, UIAnchor, SpringPanel, NGUITools): positions only, nothing drawn.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Lays the active children out in a row, in child order, one cell apart; each keeps its z.
	public void Reposition()
	{
		int x = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf)
				continue;
			t.localPosition = new Vector3(cellWidth * x, 0f, t.localPosition.z);
			x++;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 finalClipRegion;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	// Like the kit's spring it runs on unscaled time, so it moves while the game is paused.
	void Update()
	{
		float t = Mathf.Clamp(strength * Time.unscaledDeltaTime, 0f, 1f);
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * t;
		if ((after - target).sqrMagnitude <= 0.001f * 0.001f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	// A clone of prefab under parent, at the parent's origin with no rotation and unit scale, as the kit places it.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}
}
