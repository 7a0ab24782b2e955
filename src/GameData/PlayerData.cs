/*
 * Holds the player's serializable save state with its starting defaults, and raises one car's
 * level in the stored car list. CarLevelUp finds a car by name and, if it is below the shared
 * maximum, swaps its entry for a new one with the level one higher.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameData
{
	// 以下、セーブデータの宣言をします。(ビジュアルインスペクタ上に表示される変数もこの時代謝でもあります)
	
	// プレイヤーの基本データ
	[Serializable]
	public class PlayerData
	{
		// プレイヤーのデフォルトデータ
		public int		selectCar_;
		public float	currentPoint_;
		public int		bestScore_;
		public bool		sound_;
		public bool		vibration_;
		public int		bestMaxCombo_;
		public int		moreGame_;
		public int		Review_;
		public bool		isReview_;
		public int		interad_;
		/// <summary>
		/// Entries are told apart only by carName_; CarLevelUp acts on the first matching entry
		/// that is still below the maximum level.
		/// </summary>
		public List<CAR_DATA> carDataList_ = new List<CAR_DATA>();
		public bool		controller_;
		public PlayerData()
		{
			selectCar_				= 0;
			currentPoint_			= 0;
			bestScore_				= 0;
			sound_					= true;
			vibration_				= true;
			bestMaxCombo_			= 0;
			moreGame_				= 0;
			Review_					= 10;
			isReview_				= false;
			interad_				= 3;
			controller_				= false;
		}

        //車LVup
        public bool CarLevelUp( string _carName )
        {
            for (int count = 0; count < carDataList_.Count; count++)
            {
                if (carDataList_[count].carName_.CompareTo(_carName) == 0)//車の名前がここの関数に入れた車の名前と同じ場合
                {
                    // A car already at CAR_MAX_LEVEL is passed over and the search goes on, so the
                    // method returns false when no entry qualifies.
                    if (carDataList_[count].carLV_ < Common.Defines.CAR_MAX_LEVEL)//もしMAXLV10以下ならば
                    {
                        CAR_DATA _car = new CAR_DATA();
                        _car.carName_ = _carName;
                        _car.carLV_ = carDataList_[count].carLV_ + 1;

                        // Adding at the end before removing keeps index count valid, and the
                        // raised car moves to the end of the list; for example [A:2, B:1] with A
                        // becomes [B:1, A:3].
                        carDataList_.Add(_car);//変更したstocklvに
                        carDataList_.RemoveAt(count);
                        return true;
                    }
                }
            }
            return false;
        }

    }
}
