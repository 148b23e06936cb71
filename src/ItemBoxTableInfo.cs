/*
 * Holds an item box table entry and its list of stage integers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBoxTableInfo
{
	public ReferenceTable.CRefItemBox					m_ItemBoxTable;
	public List< int >									m_Stageinfos = new List< int >();
}
