using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CharaExtend
{
    public class ExtendManager : MonoBehaviour
    {

        public CharaExtendCardEvent cardsObject;
        public SpriteRenderer baseTarget;
        public SpriteRenderer[] materialTarget;

        // 最後に再生したカウント
        private int materialCount;

        // 暫定テクスチャーとスプライト
        private Texture2D tempBaseTexture;
        private Sprite baseSprite;

        private Texture2D tempMaterialTexture;
        private Sprite materialSprite;

        // コールバック
        private ExtendInterface.AudioCallback audioCallback;
        private ExtendInterface.SceneCallback sceneCallback;

        // 定数
        private float CardWidth { get{ return 720; } }
        private float CardHeight { get{ return 1280; } }
        private float IconWidth { get { return 173; } }
        private float IconHeight { get { return 173; } }
        
        private int CardLimitSize { get { return 10; } }

        /***********************************************
         * 初期化関連
         ***********************************************/

        public void RemoveReference()
        {
            // 登録されていたら開放
            if( baseTarget.sprite != null )
            {
                baseTarget.sprite = null;
            }
            for (int i = 0; i < materialTarget.Length; i++ )
            {
                if ( materialTarget[i].sprite != null )
                {
                    materialTarget[i].sprite = null;
                }
            }

            sceneCallback = null;
            audioCallback = null;
        }

        public void SetBaseCard( Sprite baseCard )
        {
            baseTarget.sprite = baseCard;
            baseTarget.transform.localScale = new Vector3(CardWidth / baseCard.rect.width, CardHeight / baseCard.rect.height);
        }

        // カードの設定処理
        // 10が上限
        public void AddMaterialCard(Sprite materialCard)
        {
            // 指定した数を超えたら追加できないように設定
            // ※ 万が一の対策 処理を終了してエラーがでないように
            if (materialTarget.Length <= materialCount) return;

            // マテリアルの数だけ設定
            materialTarget[materialCount].sprite = materialCard;
            materialTarget[materialCount].gameObject.transform.localScale = new Vector3(CardWidth / materialCard.rect.width, CardHeight / materialCard.rect.height);
            materialCount++;
        }

        // アイコンの設定処理
        // 10が上限
        public void AddMaterialIcon(Sprite materialIcon)
        {
            // 指定した数を超えたら追加できないように設定
            // ※ 万が一の対策 処理を終了してエラーがでないように
            if (materialTarget.Length <= materialCount) return;

            // マテリアルの数だけ設定
            materialTarget[materialCount].sprite = materialIcon;
            materialTarget[materialCount].gameObject.transform.localScale = new Vector3(IconWidth / materialIcon.rect.width, IconHeight / materialIcon.rect.height ) * 4;
            materialCount++;
        }

        /***********************************************
         * 設定処理
         ***********************************************/

        // 演出のタイプを指定
        public void SetSequenceType( int type )
        {
            cardsObject.SetSequenceType( type );
        }

        // シーンのコールバック
        public void SetSceneCallback(ExtendInterface.SceneCallback sceneCallback)
        {
            this.sceneCallback = sceneCallback;
            cardsObject.SetSceneCallback( sceneCallback );
        }

        // サウンドのコールバック
        public void SetAudioCallback(ExtendInterface.AudioCallback audioCallback)
        {
            this.audioCallback = audioCallback;
            cardsObject.SetAudioCallback(audioCallback);
        }

        /***********************************************
         * 再生処理
         ***********************************************/

        public void Play()
        {
            if( audioCallback != null )
            {
                audioCallback(ExtendInterface.AudioParam.SE_SYS_034, ExtendInterface.PlayParam.PlayOnce);
            }
            cardsObject.Play( materialCount );
            materialCount = 0;
        }

        public void Skip()
        {
            cardsObject.Skip();
        }

        public bool IsEnd()
        {
            return cardsObject.IsEnd;
        }
        
    }
}
