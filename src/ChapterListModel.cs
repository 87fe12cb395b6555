/*
 * Base model holding a list of chapters. Its constructors leave chapterModels unset, and the
 * subclasses fill it themselves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class ChapterListModel : Model
{
    public List<ChapterModel> chapterModels;

    public ChapterListModel(ChapterListModel origin) : base(origin)
    {
        if (origin == null) return;
    }

    public ChapterListModel()
    {
    }
}
