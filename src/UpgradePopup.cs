using DarkTonic.MasterAudio;
using GameData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;

public class UpgradePopup : MonoBehaviour
{
    [SerializeField]
    Text upgradeText_;      // 업그레이드 텍스트
    [SerializeField]
    Text baseText_;         // 현재 텍스트
    [SerializeField]
    Text UpgradePointText_; // 업그레이드 포인트 텍스트
    [SerializeField]
    Transform upgradePoint_;// 업그레이드 포인트 위치

    PlayerData playerData_; // 플레이어 데이터
    XMLNeonRacingCarDataDataSetEntity carDefaultData_;   // 선택한 차 데이터 테이블 구조체
    GameData.CAR_DATA carData_;                 // 선택한 차 데이터 유저 데이터 구조체

    // 업그레이드 창을 열었을 때 업데이트
    public void UpdateUpgrade()
    {
        playerData_ = GameManager.instance_.PlayerData;
        carDefaultData_ = GameManager.instance_.GetSelectCarData;
        carData_ = GameManager.instance_.PlayerData.carDataList_.Find(c => c.carName_ == carDefaultData_.cCarName);
        int basePower = (int)double.Parse(carDefaultData_.cDefaultHP);
        int upgradePower = (int)double.Parse(carDefaultData_.cUpgradeHP);
        baseText_.text = (basePower + (carData_.carLV_ - 1) * upgradePower).ToString();
        upgradeText_.text = (basePower + carData_.carLV_ * upgradePower).ToString();
        UpgradePointText_.text = GameManager.instance_.UpgradeCost(carData_.carLV_).ToString();

        // 업그레이드 테스트에 따라 위치 조정
        Vector3 temp = upgradePoint_.transform.localPosition;
        temp.x = -((UpgradePointText_.preferredWidth / 2) - 2.5f);
        upgradePoint_.transform.localPosition = temp;
        // 업그레이드시 이펙트
        GameManager.instance_.CarUpgradeEffect();
    }

    /// <summary>
    /// 업그레이드 버튼 클릭
    /// </summary>
    public void OnClickUpgradeBtn()
    {
        if(playerData_.currentPoint_ >= GameManager.instance_.UpgradeCost(carData_.carLV_))
        {
            bool isLvUp = false;
            playerData_.currentPoint_ -= GameManager.instance_.UpgradeCost(carData_.carLV_);
            for (int i = 0; i < GameManager.instance_.PlayerData.carDataList_.Count; ++i)
            {
                if (GameManager.instance_.PlayerData.carDataList_[i].carName_ == carData_.carName_)
                {
                    isLvUp = GameManager.instance_.PlayerData.CarLevelUp(carData_.carName_);
                    GameUIManager.instance_.UpdateLobbyUI();
                    break;
                }
            }
            // 차량 레벨 업 하였을 경우
            if (isLvUp)
            {
                // 차량 데이터 저장하고
                GameManager.instance_.SavePlayerData();
                // 업그레이드 포인트 확인
                UpdateUpgrade();
#if !UNITY_EDITOR
        if( GOS_Helper.Instance.isLoginGPGS_AGC && PlayerPrefs.HasKey( "FirstUpgrade" ) )
        {
            // 업그레이드 로그
            GOS_Helper.Instance.FA_LogEvent( Defines.UPGRADE, Defines.UPGRADE_PNAME, GameManager.instance_.DefineCarSelect() );
            if( PlayerPrefs.GetInt( "FirstUpgrade" ) == 0 )
            {
                GOS_Helper.Instance.GPGS_AGC_UnlockAchievement( "YOUR_ACHIEVEMENT_FIRST_UPGRADE_ID", 100f );
                PlayerPrefs.SetInt( "FirstUpgrade", 1 );
            }
            else
            {
                List<GameData.CAR_DATA> findResult = GameManager.instance_.PlayerData.carDataList_.FindAll( c => c.carLV_ == Defines.CAR_MAX_LEVEL );
                if( findResult.Count == GameManager.instance_.PlayerData.carDataList_.Count )
                {
                    GOS_Helper.Instance.GPGS_AGC_UnlockAchievement( "YOUR_ACHIEVEMENT_ALL_CARS_MAX_ID", 100f );
                }
            }
        }
#endif
            }
        }
        else
        {
            GameUIManager.instance_.SystemPopup.SetDialog(Defines.POINT_ENOUGH, true);
        }
        
    }
}
