// Stand-in for Google Analytics' EventHitBuilder: an event's category and action.
public class EventHitBuilder
{
    /// <summary>Stand-in only: what was set.</summary>
    public string StandInCategory { get; private set; }
    public string StandInAction { get; private set; }

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        StandInCategory = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        StandInAction = eventAction;
        return this;
    }

    public override string ToString()
    {
        return StandInCategory + "/" + StandInAction;
    }
}
