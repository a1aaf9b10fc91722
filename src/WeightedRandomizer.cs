/*
 * Picks one key at random with probability proportional to its integer weight, using one shared
 * System.Random for all instances.
 */
using System;
using System.Collections.Generic;



public static class WeightedRandomizer
{
    public static WeightedRandomizer<R> From<R>(List<KeyValuePair<R,int>> spawnRate)
    {
        return new WeightedRandomizer<R>(spawnRate);
    }
}

public class WeightedRandomizer<T>
{
    private List<KeyValuePair<T, int>> _weights;
    public WeightedRandomizer(List<KeyValuePair<T, int>> weights)
    {
        _weights = weights;
    }

    private static Random _random = new Random();

    public T TakeOne()
    {
        // Sort reorders the caller's list in place, ascending by weight, and returns that same
        // list.
        List<KeyValuePair<T, int>> sortedList = Sort(_weights);

        int total = 0;

        foreach (var pair in _weights)
            total += pair.Value;

        // With weights A=1 and B=3, total is 4. A roll of 0 picks A, while rolls 1 to 3 drop to 0
        // to 2 after subtracting 1, which is below 3, so B is picked.
        int random = _random.Next(0, total);
        // Fallback is the heaviest key, returned if no weight absorbs the roll.
        T value = sortedList[sortedList.Count - 1].Key;

        foreach (var pair in sortedList)
        {
            if (random < pair.Value)
            {
                value = pair.Key;
                break;
            }
            random -= pair.Value;
        }
        return value;
    }

    private List<KeyValuePair<T,int>> Sort(List<KeyValuePair<T,int>> list)
    {
        list.Sort((KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair) =>
        {
            return firstPair.Value.CompareTo(nextPair.Value);
        });
        return list;
    }
}
