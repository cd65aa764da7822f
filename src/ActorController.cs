/*
 * Keeps one shared registry of actors by ID, plus a ranking list ordered by realm size with index
 * 0 the largest. Actors report each realm change, and the ranking moves the changed actor by
 * adjacent swaps. Each displaced actor, and the moved actor if its index changed, is told its new
 * index through SetRank, and OnRankChange may then be raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorController
{
    public static Action<List<Actor>> OnRankChange;
    public static Action<Actor> OnActorReady;
    public static Action<int> OnPlayerKillingUpdate;
    public static Action<Actor, int> OnPlayerKilling;

    private static ActorController inst_;
    Dictionary<int, Actor> dict_;
    List<Actor> ranks_;
    int actorCount_;

    private ActorController()
    {
        dict_ = new Dictionary<int, Actor>();
        ranks_ = new List<Actor>();
    }

    /// <summary>
    /// Created on first use; Clean drops the instance, so the next call starts with an empty
    /// registry.
    /// </summary>
    public static ActorController Inst()
    {
        if (inst_ == null)
        {
            inst_ = new ActorController();
        }

        return inst_;
    }

    public int ActorCount
    {
        get { return actorCount_; }
    }

    #region actor
    public void RegisterActor(Actor actor)
    {
        // Dictionary.Add throws on a duplicate ID. The actor is appended last and then lifted by
        // its current realm size.
        dict_.Add(actor.ID, actor);
        ranks_.Add(actor);
        ++actorCount_;

        if (OnActorReady != null)
        {
            OnActorReady(actor);
        }

        OnActorRealmChange(actor, actor.GetRealm().Count, 1);
    }

    public Actor GetActor(int ID)
    {
        if (dict_.ContainsKey(ID))
        {
            return dict_[ID];
        }

        return null;
    }

    public ICollection GetActors()
    {
        return dict_.Values;
    }
    #endregion

    #region realm
    public static void Clean()
    {
        inst_ = null;
        OnRankChange = null;
        OnActorReady = null;
        OnPlayerKilling = null;
    }

    /// <summary>
    /// Moves the actor up while its size beats the neighbour above, or down while it is below the
    /// neighbour under it. For example, with sizes [10, 8, 5] and the last growing to 9, it swaps
    /// with the 8, stops under the 10 and takes index 1, while the 8 becomes index 2.
    /// </summary>
    public void OnActorRealmChange(Actor actor, int size, int change)
    {
        int oIndex = ranks_.IndexOf(actor);
        int newIndex = oIndex;
        while (true)
        {
            int next;
            if (change > 0)
            {
                next = newIndex - 1;
                if (next < 0) break;
            }
            else
            {
                next = newIndex + 1;
                if (next > ranks_.Count - 1) break;
            }

            int nextSize = ranks_[next].GetRealm().Count;

            if ((change > 0 && size > nextSize) || (change < 0 && size < nextSize))
            {
                ranks_[newIndex] = ranks_[next];
                ranks_[next] = actor;
                ranks_[newIndex].SetRank(newIndex);
                newIndex = next;
            }
            else
            {
                break;
            }
        }

        if (newIndex != oIndex)
        {
            actor.SetRank(newIndex);
        }

        // Listeners are told unless both the old and the new index are above 5, that is, the actor
        // stays outside the first six places.
        if (!(newIndex > 5 && oIndex > 5 && newIndex != 1))
        {
            if (OnRankChange != null)
            {
                OnRankChange(ranks_);
            }
        }
    }

    /// <summary>
    /// Ends the round: each actor dies without rebirth and its coroutines are stopped.
    /// </summary>
    public void OnTimeUp()
    {
        foreach (var a in dict_)
        {
            a.Value.Die(false);
            a.Value.Clean();
        }
    }
    #endregion
}
