using System;
using System.Collections.Generic;

/// <summary>
/// Runs actions queued from any thread on the main thread, in the next Update.
/// </summary>
public class EventProcessorManager : Singleton<EventProcessorManager>
{
    private readonly Queue<Action> _queue = new Queue<Action>();

    public void QueueEvent(Action action)
    {
        lock (_queue)
        {
            _queue.Enqueue(action);
        }
    }

    private void Update()
    {
        Action[] actions;
        lock (_queue)
        {
            actions = _queue.ToArray();
            _queue.Clear();
        }

        foreach (Action action in actions)
        {
            action();
        }
    }
}
