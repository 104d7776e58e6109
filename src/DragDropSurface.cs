/*
 * Stores a slot index and, when SetDropEnd is called, passes that index and the given target index
 * to the callback.
 */
using UnityEngine;
using System;

public class DragDropSurface : MonoBehaviour 
{
	int m_nSlotIndex;
	Action<int, int> m_OnDropEnd;

	public void Init(int nIndex, Action<int, int> cbDropEnd)
	{
		m_nSlotIndex = nIndex;
		m_OnDropEnd = cbDropEnd;
	}

	public void SetDropEnd(int nIndex)
	{
		if (m_OnDropEnd != null)
			m_OnDropEnd(m_nSlotIndex, nIndex);
	}
}
