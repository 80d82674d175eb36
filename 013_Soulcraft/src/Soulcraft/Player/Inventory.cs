/*
 * Holds a player's items in a list and raises the Changed event after each add and each successful
 * remove. It saves the list as one XML node and loads it back. On load the list is replaced only
 * when the XmlInfo mode is InstanceMode; in any other mode the current items stay. LoadResources
 * passes through to every item in the list at call time, so items added or loaded later are not
 * covered by an earlier call.
 */
using System.Collections.Generic;
using Delta;
using Delta.Utilities.Xml;
using Soulcraft.Equipment;
using Soulcraft.Entities.Units.Player;


namespace Soulcraft.Player
{
	public class Inventory : IXmlSavable
	{
		/// <summary>
		/// Increase inventory version when loading methode is extented 
		/// </summary>
		const int XmlVersion = 1;
		
		public const string InventoryFileKeyword = "InventoryFile";
		public const string InventoryKeyword		= "Inventory";

		const string ItemListProperty			= "ItemList";
		const string ExtraItemProperty			= "ExtraItem";
	
		public const int MaxInventorySlots		= 32;	

		/// <summary>
		/// Starts empty. LoadFromXml may replace this instance, so Count, the indexer and ItemList
		/// always read whichever list is current.
		/// </summary>
		IList<Item> inventoryItemsList;
		/// <summary>
		/// Stored from the constructor; the parameterless constructor passes null here.
		/// </summary>
		BasePlayer	player;

		
		public delegate void	InventoryCallback(Inventory sender, Item changedItem, ItemChanges state);
		public enum				ItemChanges { Add, Remove }
		
		public event InventoryCallback Changed;

		
		public int Count
		{
			get { return inventoryItemsList.Count; }
		}
		
		public Item this[int i]
		{ 
			get
			{ 
				// Returns null for an index at or past Count instead of throwing; for example,
				// with 2 items, this[2] gives null.
				if (i < Count)
				{
					return inventoryItemsList[i]; 
				}
				
				return null;
			}
		}
		
		public List<Item> ItemList
		{
			// Because of 'as', this gives null when the current list is an IList that is not a
			// List<Item>.
			get { return inventoryItemsList as List<Item>; }
		}
	
    
        //  -------------------------------------------------------------
      
        public Inventory() : this(null)
        {
        }


		public Inventory(BasePlayer setPlayer)
		{                          
			player 				= setPlayer;
			inventoryItemsList	= new List<Item>();
		}
    

        //  -------------------------------------------------------------      
	
	
		public	bool AddItem(Item newItem)
		{
			inventoryItemsList.Add(newItem);
            // The event fires only after the item is already in the list, and the null check skips
            // it when no handler is subscribed.
            if (Changed!=null)
                Changed(this, newItem, ItemChanges.Add);
			
			return true;
		}
		
		
		public	bool RemoveItem(Item itemToRemove)
		{
            // Remove returns false for an absent item, so Changed fires only when an item was
            // really removed, and only the first matching occurrence is taken out.
            if (inventoryItemsList.Remove(itemToRemove) && Changed!=null)
                Changed(this, itemToRemove, ItemChanges.Remove);
			
			return false;
		}
		
		
		public Item GetItem(EquipmentType itemType)
		{
			// A linear scan that returns the first item whose Type matches, or null when none
			// does.
			foreach (Item i in inventoryItemsList)
			{
				if (i.Type == itemType)
					return i;
			}
			
			return null;
		}
		
		
		public virtual void LoadResources()
		{
			foreach (Item i in inventoryItemsList)
			{
				i.LoadResources();
			}
		}
		
		
		//  -------------------------------------------------------------
		// IXmlSavable interface 


		public void SetIdentifier(int identifier)
		{
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode newNode = info.SaveToXml<Inventory>(parentNode, InventoryKeyword, this);
			
			info.ListToXml(newNode, ItemListProperty, inventoryItemsList);
			
			return newNode;
		}

		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				inventoryItemsList = info.ListFromXml<Item>(node, ItemListProperty);
			}
		}

	}
}
