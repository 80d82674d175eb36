/*
 * Holds the enemies for one wave block and writes or reads them as a list through ObjectHelper for
 * network play. The wave-based constructor pools the enemies of every wave, then keeps either all
 * of them in order or a random selection without repeats.
 */
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Multiplayer;
using System.Collections.Generic;
using System.IO;
using Soulcraft.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Trigger
{
	public class WaveBlock : INetworkData
	{
		private IList<BaseEnemy> enemyList;

		public IList<BaseEnemy> EnemyList
		{
			get
			{
				return enemyList;
			}
			set
			{
				enemyList = value;
			}
		}

		public WaveBlock()
		{
			enemyList = new List<BaseEnemy>();
		}

		public WaveBlock(IList<BaseEnemy> setEnemyList)
		{
			enemyList = setEnemyList;
		}

		public WaveBlock(IWave[] waves, int maxEnemyCount)
		{
			enemyList = new List<BaseEnemy>();
			List<BaseEnemy> tempList = new List<BaseEnemy>();
			
			foreach(IWave wave in waves)
			{
				tempList.AddRange(wave.GetEnemies());					
			}
			//Needed enemies amount = enemies inside waves. Just return them
			if(maxEnemyCount == tempList.Count)
			{
				AddEnemiesToList(tempList);
				return;
			}
			//Needed enemies amount < enemies inside waves. Pick randomly
			while(maxEnemyCount > 0)
			{					
				if(tempList.Count > 0)
				{
					int enemyIndex = RandomHelper.RandomInt(0,tempList.Count-1);					
					enemyList.Add(tempList[enemyIndex]);
					
					tempList.RemoveAt(enemyIndex);
				}
				maxEnemyCount --;
			} //while
		}

		/// <summary>
		/// The cast works because the wave constructor has just created a List.
		/// </summary>
		private void AddEnemiesToList(IList<BaseEnemy> enemies)
		{
			(enemyList as List<BaseEnemy>).AddRange(enemies);
		}

		/// <summary>
		/// A null enemy is ignored. An index at or past the end appends instead, so with Count 2
		/// and index 5 the enemy lands at position 2.
		/// </summary>
		public void ReplaceEnemyAt(int index, BaseEnemy enemy)
		{
			if(enemy != null)
			{
				if(enemyList.Count > index)
				{
					enemyList[index] = enemy;
				}
				else
				{
					enemyList.Add(enemy);
				}
			}
		}
		
		#region INetworkData implementation
		public void WriteToStream (BinaryWriter writer, Soulcraft.Multiplayer.ReadWriteMode mode)
		{
			ObjectHelper.ListToStream<BaseEnemy>(writer,mode,EnemyList);
		}
		
		public void ReadFromStream (BinaryReader reader, Soulcraft.Multiplayer.ReadWriteMode mode)
		{
			EnemyList = ObjectHelper.ListFromStream<BaseEnemy>(reader,mode);
		}
		#endregion
	}
}
