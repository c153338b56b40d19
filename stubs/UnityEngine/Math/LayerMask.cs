// Stands in for the Unity engine: LayerMask.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		static readonly string[] layerNames = BuiltinLayers();

		int m_Mask;

		static string[] BuiltinLayers()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= layerNames.Length)
			{
				return "";
			}
			lock (layerNames)
			{
				return layerNames[layer] ?? "";
			}
		}

		/// <summary>
		/// An unknown name is given the first free layer from 8 up, and keeps it; Unity returns -1
		/// for a layer that is not set up.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			lock (layerNames)
			{
				int index = Array.IndexOf(layerNames, layerName);
				if (index >= 0)
				{
					return index;
				}
				for (int i = 8; i < layerNames.Length; i++)
				{
					if (layerNames[i] == null)
					{
						layerNames[i] = layerName;
						return i;
					}
				}
				return -1;
			}
		}
	}
}
