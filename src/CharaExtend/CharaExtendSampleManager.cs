using UnityEngine;
using System.Collections.Generic;

namespace CharaExtend
{
    public class CharaExtendSampleManager : MonoBehaviour {

        #region const value
        // 素材類
        const int TYPE_R = 0;
        const int TYPE_SR = 1;
        const int TYPE_SSR = 2;

        #endregion

        #region Enum
        // シーンタイプ
        enum Scene
        {
            Select,
            Play,
        }
        #endregion

        #region オブジェクト

        // シーン
        public Transform selectScene;
        public ExtendInterface mainSceneInterface;
        public TestExtend testExtend;

        #endregion

        #region SampleData
        // サンプルファイル
        [Header("SampleData")]
        public Sprite baseCard;
        public Sprite materialCard;
        public GameObject paramater;

        #endregion

        // Play時のSourceConponent
        private AudioSource[] sources;

        // 現在のシーンタイプ
        private Scene currentScene;

        /*********************************************************************
         * Unity標準関数
         ********************************************************************/
        #region Unity標準
        // Use this for initialization
        void Start ()
        {
            paramater.SetActive(false);
            sources = GetComponents<AudioSource>();

            SetScene(Scene.Select);
	    }

        // フレーム更新
	    void Update () {

            // 選択シーンでは処理しない
            if (currentScene == Scene.Select) return;

            // 終了判定
            if( Input.touchCount > 0 )
            {
                // タッチ操作の後
                if( Input.GetTouch( 0 ).phase == TouchPhase.Began )
                {
                    // Skip
                    mainSceneInterface.UsePush();
                }
            }
        }

        #endregion

        /*********************************************************************
         * 再生関係
         ********************************************************************/
        #region 再生関係

        // プレイボタン
        public void OnPlay()
        {
            Play();
        }

        private void SetScene( Scene scene )
        {
            // シーンの初期化
            currentScene = scene;

            if( scene == Scene.Select)
            {
                selectScene.gameObject.SetActive(true);
                mainSceneInterface.gameObject.SetActive(false);
            }
            else
            {
                selectScene.gameObject.SetActive(false);
                mainSceneInterface.gameObject.SetActive(true);
            }
        }

        // Sample再生制御
        private void Play()
        {
            SetScene( Scene.Play );

            // コールバックの設定
            mainSceneInterface.SetSceneCallback(SceneCallback);
            mainSceneInterface.SetAudioCallback(AudioCallback);

            // 素材強化の設定
            for( int i = 0; i < testExtend.count; i++ )
            {
                mainSceneInterface.AddMaterialCard(materialCard);
            }

            // ベースの設定
            mainSceneInterface.SetBaseCard(baseCard);

            // 再生の実行
            mainSceneInterface.Play( (ExtendInterface.SuccessFlag)testExtend.sequenceNumber );
        }

        #endregion

        /*********************************************************************
         * Callback制御
         ********************************************************************/
        #region Callback制御

        // シーンコールバック
        private void SceneCallback(ExtendInterface.SceneParam sceneParam)
        {
            switch(sceneParam)
            {
                // カードアニメーションが終了した瞬間
                case ExtendInterface.SceneParam.EndDrawString:
                    paramater.SetActive(true);
                    break;
                // 演出が終了して元の画面に戻るタイミングで送られる
                case ExtendInterface.SceneParam.EndScene:
                    SetScene(Scene.Select);
                    paramater.SetActive(false);
                    break;
            }

        }

        // オーディオコールバック
        // この処理だと同じIDが流れる場合は鳴らせないのでリソース等も増やして管理したほうが良い
        private void AudioCallback( ExtendInterface.AudioParam audioParam, ExtendInterface.PlayParam playParam )
        {
            // 検索
            SeData seData = seDataList.Find(( data ) => { return data.audioParam == audioParam; } );

            if( seData != null )
            {
                sources[( int )audioParam].clip = seData.clip;

                // 再生処理
                if ( playParam == ExtendInterface.PlayParam.PlayLoop )
                {
                    Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));
                    sources[(int)audioParam].loop = true;
                    sources[(int)audioParam].Play();

                }
                else if (playParam == ExtendInterface.PlayParam.PlayOnce)
                {
                    Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));
                    sources[(int)audioParam].loop = false;
                    sources[(int)audioParam].Play();
                }
                else if( playParam == ExtendInterface.PlayParam.Stop)
                {
                    sources[(int)audioParam].Stop();
                    Debug.Log(string.Format("Audio call [Stop]: {0}", audioParam));
                }
            }
            else
            {
                Debug.Log( string.Format( "Audio call [None data]: {0}" , audioParam ) );
            }
        }

        #endregion

        #region Sample data

        [Header("AudioData")]
        public List<SeData> seDataList = new List<SeData>();

        // サウンド管理用のデータ クラスである必要は特にありません
        [System.Serializable]
        public class SeData
        {
            public ExtendInterface.AudioParam audioParam;
            public AudioClip clip;
        }

        // サンプル用カードデータ
        [System.Serializable]
        public class CardData
        {
            public Texture2D baseCard;
            public Texture2D awakeningCard;

        }

        #endregion
    }

}
