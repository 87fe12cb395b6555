/*
 * Drives the album overview: when enabled it plays the my-page BGM if the audio handler exists,
 * and it passes the list model to the grid view.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumCardOverviewController : Controller<AlbumCardOverviewListModel>
{
    public AlbumCardOverviewGridView albumGridView;

    private void OnEnable()
    {
        if(Audio.SystemBgmAudioHandler.Instance != null){
            Audio.SystemBgmAudioHandler.Instance.PlayBgm(Audio.SystemBgmAudioHandler.Sfx.MYPAGE);
        }
    }

    /// <summary>
    /// -1 in both indices means the grid will not reopen any card's details on its next Display.
    /// </summary>
    public void ClearDetalesIndex()
    {
        albumGridView.temp_index = -1;
        albumGridView.detales_index = -1;
    }

    public override void Dispatch(AlbumCardOverviewListModel data)
    {
        albumGridView.Display(data);
    }
}
