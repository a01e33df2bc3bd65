/*
 * Keeps the registry of actors and ticks them each frame. Add stores an actor once and also files
 * colliding ones in a second list. Heartbeat does nothing while paused, and it skips null,
 * inactive and state-bound actors.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Actors
///////////////////////////////////////////////////////////////////////////////////////////////////
public class ActorManager
{
  #region Members

    private List<Actor> m_actors = new List<Actor>();
    private List<CollidingActor> m_collidingActors= new List<CollidingActor>();

    public List<Actor> Actors
    {
      get { return m_actors; }
    }

    public List<CollidingActor> CollidingActors
    {
      get { return m_collidingActors; }
    }

  #endregion

  #region Data Methods

    public void Heartbeat()
    {
      // True only in the two gameplay-related local states; outside them, actors flagged
      // RequiresGamePlayHeartbeat are skipped.
      bool IsStateGame = (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY || Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY);
      bool IsPaused = Core.GameManager.GetPaused();

      if (!IsPaused)
      {
        foreach (Actor CurrentActor in m_actors)
        {
          bool SkipActor = CurrentActor == null
                   || (!IsStateGame && CurrentActor.RequiresGamePlayHeartbeat)
                   || !CurrentActor.gameObject.activeInHierarchy;

          if (!SkipActor)
          {
            CurrentActor.Heartbeat();
          }
        }
      }
    }

    public void Add(Actor InActor)
    {
      if (!m_actors.Contains(InActor))
      {
        m_actors.Add(InActor);
        // CollidingActors therefore stays a subset of Actors, filled only past the duplicate check
        // above.
        if (InActor is CollidingActor)
        {
          m_collidingActors.Add(InActor as CollidingActor);
        }
      }
    }

    public void Remove(Actor InActor)
    {
      if (InActor is CollidingActor)
      {
        m_collidingActors.Remove(InActor as CollidingActor);
      }

      m_actors.Remove(InActor);
      // Then scans m_actors and calls Remove again for each entry that compares equal to null;
      // m_collidingActors gets no such sweep.
      for (int i = 0; i < m_actors.Count; i++)
      {
        if (m_actors[i] == null)
        {
          Remove(m_actors[i]);
        }
      }
    }

  #endregion
}
