/*
 * Gives every object in the play area its draw depth (on Character). SortList collects the
 * active ExObjects under Character whose no is a real slot (0 to NO_MAX-1; a bare GenericTarget is
 * an unseen target that carries its owner's no, so it is left out) and orders them from
 * the lowest on the screen to the highest; DecideZOrder hands them z slots in that order, so what
 * stands lower is nearer the camera (a smaller z). Each object reads _z_pos[no] and adds its own
 * small offsets (up to about 500), so the slots are Z_PITCH apart. The sow reads no slot, so
 * DecideZOrder puts her z on her transform. Both run every tick in FixedUpdate; a friend that
 * has just come in calls them itself so that its slot is ready at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ZOrderManager : Module
{
	private const int	Z_FRONT	= 1000;		// 一番手前のz
	private const int	Z_PITCH	= 1000;		// 並びの間隔

	public int[]	_z_pos = new int[ExObject.NO_MAX];		// noごとの描画深度

	private List<ExObject>	_list = new List<ExObject>();	// 手前から順に

	void FixedUpdate() {
		SortList();
		DecideZOrder();
	}

	// 画面に出ているものを、画面の下(手前)から順に並べる
	public void SortList() {
		_list.Clear();
		Collect(transform);

		// 同じ高さなら no の小さい順、それも同じなら見つけた順(OrderBy は安定)
		_list = _list.OrderBy(o => o.transform.position.y).ThenBy(o => o.no).ToList();
	}

	// 並び順にzを割り当てる
	public void DecideZOrder() {
		for (int i = 0; i < _list.Count; i++) {
			ExObject	obj = _list[i];
			if (obj == null) {
				continue;
			}
			_z_pos[obj.no] = Z_FRONT + i * Z_PITCH;

			// 親ブタは自分でzを読まない
			if (obj is ParentPig) {
				Vector3	pos = obj.transform.localPosition;
				obj.transform.localPosition = new Vector3(pos.x, pos.y, _z_pos[obj.no]);
			}
		}
	}

	private void Collect(Transform parent) {
		foreach (Transform child in parent) {
			if (!child.gameObject.activeSelf) {
				continue;
			}
			ExObject[]	objs = child.GetComponents<ExObject>();
			for (int i = 0; i < objs.Length; i++) {
				// 目標(GenericTarget そのもの)は見えないので、持ち主の no を使わせない
				if (objs[i].GetType() == typeof(GenericTarget)) {
					continue;
				}
				if (objs[i].no >= 0 && objs[i].no < ExObject.NO_MAX) {
					_list.Add(objs[i]);
				}
			}
			Collect(child);
		}
	}
}
