using System;
using UnityEngine;

namespace EZ_Pooling
{

	/// <summary>
	/// Describes the options of a prefab pool.
	/// </summary>
	[Serializable]
	public class EZ_PrefabPoolOption
	{
		/// <summary>
		/// The Unity Transform of a prefab.
		/// </summary>
		public UnityEngine.Transform prefabTransform;
		
		/// <summary>
		/// Plain serialized settings with no logic of their own; Unity stores these values with the
		/// component that holds this object.
		/// </summary>
		public int		instancesToPreload = 1;
		public bool		showDebugLog;
		
		// Expansion / Shrinking flags
		public bool		isPoolExpanded = true;
		public bool		poolCanGrow;
		
		// Culling
		public bool		cullDespawned;
		public int		cullAbove = 10;
		public float	cullDelay = 2;
		public int		cullAmount = 1;
		
		// Recycling
		public bool		enableHardLimit;
		public int		hardLimit = 10;
		public bool		recycle;
	}
}
