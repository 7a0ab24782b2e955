using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class Sample_TORRERENHelper_FA : MonoBehaviour
{
    IEnumerator Start()
    {
        // 파이어베이스 초기화
        // 반드시 setting에서 파이어베이스 연동 사전설정 후 적용해야함
        TORREREN_Helper.Instance.FA_Init();

        // FA_Init gets one second before the calls below, but nothing checks that initialisation
        // actually finished.
        yield return new WaitForSeconds(1.0f);

        // 1. 유저 아이디 설정(회원 ID 가 있을경우 설정 (GUEST는 설정 X))
        TORREREN_Helper.Instance.FA_SetUserId("유저 아이디");

        // 2. 유저 속성 설정
        TORREREN_Helper.Instance.FA_SetUserProperty("Gold", "1000");
        // Property values are always passed as strings, even numeric ones like gold.
        TORREREN_Helper.Instance.FA_SetUserProperty("Name", "NickName");

        // 3. 기본 이벤트 로깅
        TORREREN_Helper.Instance.FA_LogEvent("이벤트명");

        // 4. 파라미터 이벤트 로깅
        TORREREN_Helper.Instance.FA_LogEvent("이벤트명", "파라미터 이름", "파라미터값 string, int, float, double, long 등");

        // 5. 구글 Predefined 이벤트 로깅
        TORREREN_Helper.Instance.FA_LogEvent(FirebaseAnalytics.EventLevelUp, FirebaseAnalytics.ParameterLevel, 10);

        // 6. 결제 이벤트 로깅
        TORREREN_Helper.Instance.FA_LogEventPurchase("결제 금액 미국 달러");
    }
}
