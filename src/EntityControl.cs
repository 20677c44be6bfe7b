/*
 * Registers the SingleTable prefab as a pool through the loader given to InitEntityControl, then
 * wraps the pool manager's Allocate and Recycle for pooled entities by name.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

namespace SydaTia.Game
{
	public class EntityControl : TMonoSingleton<EntityControl>
	{
		[SerializeField]
		private Transform m_EffectRoot;

		#region System Functions

		#region Public Functions

		private ResLoader m_ResLoader;
		private Transform m_TrsSingleTableParent;

		public void InitEntityControl(ResLoader loader)
		{
			Log.i("InitEntityControl.");
            m_ResLoader = loader;
            Init();
		}

		#endregion
		#region Private Functions

		void Init()
		{
			//Default Create
			GameObject tmpObj = m_ResLoader.LoadSync("SingleTable") as GameObject;
			GameObjectPoolMgr.S.AddPool("SingleTable", tmpObj, 5, 3);
		}

		#endregion
		#endregion

		#region Public API

		public GameObject GetObjByName(string name)
		{
			GameObject obj = GameObjectPoolMgr.S.Allocate(name);
			// Logs the requested name when the pool yields nothing and still returns the null, so
			// callers must check the result.
			if (obj == null)
				Log.e("obj==null   name = "+name);
			return obj;
		}

		public void Recycle(GameObject obj)
		{
			GameObjectPoolMgr.S.Recycle(obj);
		}

		#endregion
	}
}
