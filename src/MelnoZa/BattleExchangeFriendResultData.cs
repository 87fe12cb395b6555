using System;
using MelnoZa;

namespace MelnoZa
{
    [Serializable]
    public class BattleExchangeFriendResultData
    {
        public enum ErrorType
        {
            Success = 0,            // 成功
            FriendCurret,            // 現在、フレンド登録済み
            NowFriendRequest,        // 現在、フレンド申請中である
            NowSelfFriendRequest,    // 現在、相手のフレンド申請中である
			UserFriendMax,			// 相手のフレンドが満杯であるか
            UserFriendRequestMax,   // 一杯でフレンド登録できない
            AnyError,                // なんらかのエラーが発生
            None = Success,          // no error: the request was sent
        }
        
        public ErrorType errorType;     //エラータイプを判別する(サーバーでChoiceをコンバートしているから)

    }
}
