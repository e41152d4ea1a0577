/*
 * Creates a single menu SelectionFX at Awake on its own GameObject with an instantiated prefab. It
 * exposes that effect by Index through the indexer and keeps itself in the static Inst until
 * destroyed. TempEnableRendering fans out to every registered effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionUI : MonoBehaviour
{
	public static SelectionUI Inst;
	
	public Anim prefab;
	
	public enum Index { Menu }
	private Dictionary<Index, SelectionFX> fx;
	
	public SelectionFX this[Index index] {
		get { return fx[index]; }
	}
	
	void Awake()
	{
		fx = new Dictionary<Index, SelectionFX>();
		Inst = this;
		// CacheExtension is added with the object because SelectionFX reads its CacheID whenever
		// it starts a tween.
		var menu = new GameObject("SelectionFX", typeof(CacheExtension)).AddComponent<SelectionFX>();
		menu.Initialize(menu.transform, Instantiate(prefab));
		fx[Index.Menu] = menu;
	}
	
	void OnDestroy()
	{
		Inst = null;
	}
	
	/// <summary>
	/// SelectionFX calls back here while its own switching flag is set, so the echoed call returns
	/// at once instead of recursing.
	/// </summary>
	public void TempEnableRendering(bool enable)
	{
		foreach (var selFx in fx.Values)
		{
			selFx.TempEnableRendering(enable);
		}
	}
}
