using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
 
namespace FenveFen
{
  /// <summary>
  /// Any thread may enqueue work, and Update runs it on the main thread. The queue is static, so
  /// every dispatcher instance drains the same queue.
  /// </summary>
  public class UnityMainThreadDispatcher : MonoBehaviour
  {
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    private static UnityMainThreadDispatcher instance = null;

    public void Update()
    {
      // The lock is held while actions run, so an enqueue from another thread waits for the whole
      // drain. An enqueue from inside an action re-enters the lock and runs in this same loop.
      lock(_executionQueue)
      {
        while (_executionQueue.Count > 0)
        {
          _executionQueue.Dequeue().Invoke();
        }
      }
    }
    
    /// <summary>
    /// Locks the queue and adds the IEnumerator to the queue
    /// </summary>
    /// <param name="action">IEnumerator function that will be executed from the main thread.</param>
    public void Enqueue(IEnumerator action)
    {
      lock (_executionQueue)
      {
        _executionQueue.Enqueue (() => {
          StartCoroutine (action);
        });
      }
    }
    
    /// <summary>
    /// Locks the queue and adds the Action to the queue
    /// </summary>
    /// <param name="action">function that will be executed from the main thread.</param>
    public void Enqueue(Action action)
    {
      Enqueue(ActionWrapper(action));
    }

    IEnumerator ActionWrapper(Action a)
    {
      // StartCoroutine runs this body up to the yield at once, so a() executes inside the drain
      // loop, not on a later frame.
      a();
      yield return null;
    }
    
    
    public static bool Exists(){
      return instance != null;
    }

    public static UnityMainThreadDispatcher Instance {
      get {
        // The first access creates a GameObject, which Unity allows only on the main thread. Touch
        // Instance there before worker threads use it.
        if (!Exists ()) {
          GameObject dispatcher = new GameObject ("UnityMainThreadDispatcher");
          SetInstance (dispatcher.AddComponent<UnityMainThreadDispatcher> ());
        }

        return instance;
      }
    }

    private static void SetInstance(UnityMainThreadDispatcher _instance)
    {
      instance = _instance;
      DontDestroyOnLoad (instance.gameObject);
    }

    void Awake()
    {
      // A later dispatcher does not replace the registered one.
      if (instance == null) {
        SetInstance(this);
      }
    }

    void OnDestroy() {
      instance = null;
    }
  }
  
  public static class WeightedRandom {

    /// <summary>
    /// Calculates the lookup table from the 'weights'
    /// such that the sum of all the items weight equals 1.0.
    /// 
    /// Essentially it builds a look-up table of weights
    /// that we can then use a binary search on to 
    /// represent the weighting.
     /// 
     /// This version doesn't require the weights to add
     /// upto 1.0, it totals the values and uses that as
     /// its divisor.
    /// </summary>

    public static float[] CalcLookups(float[] weights) 
    {
      float sum = 0;
      for (int i = 0; i < weights.Length; i++)
      {
        sum += weights[i];
      }
      float[] lookups = new float[weights.Length];
      for (int i = 0; i < weights.Length; i++)
      {
        // This builds running totals scaled to end at 1. For example, weights {1, 3} with sum 4
        // give {0.25, 1.0}. An empty array gives an empty table.
        lookups[i] =  (weights[i] / sum) + ((i == 0) ? 0 : lookups[i - 1]);
      }
      return lookups;
    }

    private static int binary_search(float needle, float[] lookups) 
    {
      // A one-entry table always yields index 0.
      if (lookups.Length < 2) {
        return 0;
      }
      int high = lookups.Length - 1;
      int low = 0;
      int mid = 0;
      while (low < high) {
        mid = (high + low)/2;
        if (lookups [mid] < needle) {
          low = mid + 1;
        } else if (lookups [mid] > needle) {
          high = mid - 1;
        } else {
          return mid;
        }      
      }
      // past this if block, low == high
      if (low != high) {
        // This is reached when high fell below low right after lookups[mid] exceeded the needle
        // with mid == low, so mid is the first bucket above it.
        return mid;
      }
      // This returns the first index whose running total reaches the needle. With {0.25, 1.0} and
      // a needle of 0.5, the result is 1.
      return lookups[low] >= needle ? low : low+1;
    }

     /// <summary>
     /// Calls binary-search to find a weighted random
     /// selection.  This creates a lookup table each time
     /// it is called, so if the probabilities of each item
     /// is not changing, you should look at:
     ///
     /// PrecalculatedRandomW()
     /// 
     /// </summary>

    public static int RandomW(float[] weights)
    {
      float[] lookups = CalcLookups(weights);
      return PrecalculatedRandomW(lookups);
    }

    /// <summary>
    /// Accepts a pre-calculated lookup table and calls binary-search to find 
    /// a weighted random selection.
     /// 
     /// Use this if the weights aren't changing, to save PO time.
     /// 
    /// </summary>

    public static int PrecalculatedRandomW(float[] lookups)
    {
      if (lookups.Length > 0) {
        // Random.value lies in [0, 1].
        return binary_search (UnityEngine.Random.value, lookups);
      }
      // An empty table gives -1, which callers must check before indexing.
      return -1;
    }
  }
}
