namespace AW_Form
{
    // Event kinds by their event_type_masters_id (1 point, 2 drop, 3 raid, 4 legion); only the
    // legion kind is named by the callers.
    public class EventForm
    {
        public enum Form
        {
            LEGION = 4,
        }
    }
}
