/*
 * Implements the view interface for a chapter list model, but Display does nothing.
 */
using UnityEngine;

public class ChapterDetailView : IView<ChapterListModel>
{
    public void Display(ChapterListModel data)
    {
    }
}
