using System;
using UnityEngine;
using UnityEngine.UI;

namespace CharaExtend
{
    // CharaExtend用インターフェイスNewChara
    // 内部の値を直接操作を弾きます
    public class ExtendInterface : MonoBehaviour {

        // 再生オブジェクト 
        public ExtendManager extendManager;

        #region 初期化
        // 参照を解除 再生後よばないとリーク
        public void RemoveReference()
        {
            extendManager.RemoveReference();
        }

        // シーンのコールバック
        public void SetSceneCallback( SceneCallback sceneCallback )
        {
            extendManager.SetSceneCallback( sceneCallback );
        }

        // サウンドのコールバック
        public void SetAudioCallback( AudioCallback audioCallback)
        {
            extendManager.SetAudioCallback( audioCallback );
        }

        // ベースカードの設定
        public void SetBaseCard( Sprite baseCard )
        {
            extendManager.SetBaseCard( baseCard );
        }

        // 素材カードの追加[複数可]
        public void AddMaterialCard( Sprite materialCard )
        {
            extendManager.AddMaterialCard( materialCard );
        }

        // 素材アイコンの追加[複数可]
        public void AddMaterialIcon( Sprite materialIcon )
        {
            extendManager.AddMaterialIcon( materialIcon );
        }

        #endregion


        #region 再生

        // 再生命令
        public void Play( SuccessFlag successFlag )
        {
            extendManager.SetSequenceType( (int)successFlag );
            extendManager.Play();
        }

        // 再生中のクリックタッチ制御
        public void UsePush()
        {
            extendManager.Skip();
        }

        // 演出が終了しているかチェック
        public bool IsEnd()
        {
            return extendManager.IsEnd();

        }

        #endregion


        #region Enum 
        // タイプ
        public enum SceneParam
        {
            EndDrawString,
            EndScene,
            // the card and its text are shown: the fusion screens show their result view
            UserDecided = EndDrawString,
            EndIn = EndDrawString,
        }

        // 成功フラグ
        public enum SuccessFlag
        {
            Nomal,
            Grate,
            Spesial,
        }

        // サウンドエフェクト
        // エディタで流用できないので外部で設定してください
        public enum AudioParam
        {
            SE_SYS_008,
            SE_SYS_033,
            SE_SYS_034,
            SE_SYS_035,
            SE_SYS_039,
            SE_SYS_040,
            SE_SYS_041,
            VOICE,
        }

        // 再生方法
        public enum PlayParam
        {
            PlayOnce,
            PlayLoop,
            Stop
        }
        #endregion


        #region delegate

        // シーンが変わる瞬間に
        public delegate void SceneCallback(SceneParam callParam);

        // オーディオの再生命令
        public delegate void AudioCallback(AudioParam audioParam, PlayParam playParam);
        #endregion


    }
}
