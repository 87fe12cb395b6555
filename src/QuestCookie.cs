/*
 * Plain holder for the chosen quest, chapter and helper card model.
 */
using UnityEngine;

public class QuestCookie : MonoBehaviour
{
    public QuestModel questmodel;
    public ChapterModel chapter;
    public UserCardModel helperModel;
}
