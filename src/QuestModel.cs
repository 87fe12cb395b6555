/*
 * Base quest record holding only a type tag; the views switch on type_id to pick the subclass to
 * cast to, and compare it as an int with a requested event id.
 */
using System;
using AW_MasterManager;

[Serializable]
public class QuestModel : Model
{
    public enum type : int
    {
        MAIN = 0,
        CHARACTER = 1,
        WEEKDAY = 2,
        TERM = 3,
        EVENT_DROP = 4,
        EVENT_POINT = 5,
    }
    public type type_id;

    public QuestModel(QuestModel origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }
    }

    public QuestModel() { }
}
