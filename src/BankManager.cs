/*
 * Fills the child UIGrid with BazarSKUNo copies of the bankItem prefab at start, then lays them
 * out once with Reposition.
 */
using UnityEngine;

public class BankManager : MonoBehaviour 
{
	UIGrid itemsGrid;
	public GameObject bankItem;
	public int BazarSKUNo= 6;

	// Use this for initialization
	void Start () 
	{
		itemsGrid = this.GetComponentInChildren<UIGrid>();

		InstantiateItems();
	}
	
	public void InstantiateItems()
	{
		for(int i = 0; i < BazarSKUNo; i++)
		{
			GameObject go = Instantiate(bankItem) as GameObject;
			go.transform.position = Vector3.zero;
			go.transform.parent = itemsGrid.transform;
			// Scale is reset after reparenting so each item keeps unit size under the grid.
			go.transform.localScale = new Vector3(1f,1f,1f);
		}
		
		itemsGrid.Reposition();
	}
}
