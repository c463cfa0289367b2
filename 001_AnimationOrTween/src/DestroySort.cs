/*
 * Orders cells by ascending destroyOrder for sorting, treating equal orders as ties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestroySort : IComparer<Cell> {

	#region IComparer implementation
	public int Compare(Cell a, Cell b) {
		if (a.destroyOrder > b.destroyOrder) {
			return 1;
		}
		else if (a.destroyOrder < b.destroyOrder) {
			return -1;
		}

		return 0;
	}
	#endregion

}
