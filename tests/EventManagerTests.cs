/*
 * Checks EventManager's queued events, delayed actions and coroutines, and EventParam's defaults.
 * InvokeEvent only queues; handlers registered for the type are called during the next frame, one
 * call per registration, and the event is then gone. PerformEvent and PerformEventCoro run once
 * their delay has passed, counted at 30 frames a second, and the counter heard records every call.
 */
using System.Collections;
using AR;
using Xunit;

public class EventManagerTests : Phone
{
    /// <summary>
    /// xUnit builds a new instance for each test, so heard starts at 0 in each.
    /// </summary>
    int heard;
    void Handler(EventTypeEnum type, EventParam param) => heard++;

    public EventManagerTests() => Scenes.Start("en", "");

    [Fact]
    public void InvokedEventReachesEveryHandlerAtTheNextLateUpdate()
    {
        EventManager.Register(EventTypeEnum.DOWNLOAD_OVER, Handler);
        // The same handler registered twice is called twice.
        EventManager.Register(EventTypeEnum.DOWNLOAD_OVER, Handler);
        EventManager.Instance.InvokeEvent(EventTypeEnum.DOWNLOAD_OVER, null);
        // Nothing is delivered until a frame runs.
        Assert.Equal(0, heard);
        Frames(1);
        Assert.Equal(2, heard);
        Frames(1);
        // A second frame delivers nothing more, so a delivered event is not kept.
        Assert.Equal(2, heard);
    }

    [Fact]
    public void EventOutsideTheFourSlotsIsDroppedAndUnRegisterStopsDelivery()
    {
        // EVENT_COUNT lies outside the handled slots: registering and invoking it must neither
        // throw nor call the handler.
        EventManager.Register(EventTypeEnum.EVENT_COUNT, Handler);
        EventManager.Instance.InvokeEvent(EventTypeEnum.EVENT_COUNT, null);
        EventManager.Register(EventTypeEnum.DOWNLOAD_ERROR, Handler);
        // UnRegister right after Register leaves no delivery for DOWNLOAD_ERROR.
        EventManager.UnRegister(EventTypeEnum.DOWNLOAD_ERROR, Handler);
        EventManager.Instance.InvokeEvent(EventTypeEnum.DOWNLOAD_ERROR, null);
        Frames(2);
        Assert.Equal(0, heard);
    }

    [Fact]
    public void PerformEventAndPerformEventCoroRunOnceTheirDelayHasPassed()
    {
        var param = new EventParam();
        param.AddInt("n", 3);
        // Delays count in frames of 1/30 s: 0.45 s is 13.5 frames, so the action adds 3 in the
        // 14th frame; 0.95 s is 28.5 frames, so the coroutine adds 10 in the 29th frame and, after
        // its yield, 100 in the 30th, giving 113.
        EventManager.Instance.PerformEvent(p => heard += p.GetInt32("n"), param, 0.45f);
        EventManager.Instance.PerformEventCoro(Coro, param, 0.95f);
        Frames(13);
        Assert.Equal(0, heard);
        Frames(1);
        Assert.Equal(3, heard);
        Frames(14);
        Assert.Equal(3, heard);
        Frames(1);
        Assert.Equal(13, heard);
        Frames(1);
        Assert.Equal(113, heard);
        // An action with zero delay that itself schedules a zero-delay action: within three frames
        // the inner one runs once, taking heard from 113 to 114.
        EventManager.Instance.PerformEvent(p => EventManager.Instance.PerformEvent(q => heard++, p, 0), param, 0);
        Frames(3);
        Assert.Equal(114, heard);
    }

    IEnumerator Coro(EventParam param)
    {
        // This runs when the coroutine starts; the += 100 runs one frame later, after yield return
        // null.
        heard += 10;
        yield return null;
        heard += 100;
    }

    [Fact]
    public void EventParamGettersGiveDefaultsForMissingKeys()
    {
        var p = new EventParam();
        // Every getter gives its type's default for a missing key, with "" for strings and null
        // for objects.
        Assert.Equal("", p.GetString("x"));
        Assert.Equal(0, p.GetInt32("x"));
        Assert.Equal(0f, p.GetFloat("x"));
        Assert.Equal(0.0, p.GetDouble("x"));
        Assert.False(p.GetBoolean("x"));
        Assert.Null(p.GetObject("x"));
    }
}
