/*
 * Serializable record pairing a car's name with its level.
 */
using UnityEngine;

namespace GameData
{
	[System.Serializable]
	public struct CAR_DATA
	{
		public string carName_;
		public int carLV_;
	}
}
