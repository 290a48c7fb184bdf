/*
 * Finds routes between star systems with a breadth-first search over a neighbour map, which is
 * read from a JSON file under the application's base directory on first use. GetNewRoute starts
 * from the current character's system id as text. It records, for each system it reaches, the
 * system it was reached from, and once the goal is dequeued it walks that chain back to build the
 * route.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// Routes over the star map (Data/StarMap.json beside the client: each system and its neighbours).
/// </summary>
internal static class PathFinderHelper
{
    private static Dictionary<string, List<string>> _starMap;

    private static Dictionary<string, List<string>> StarMap
    {
        get
        {
            // If reading or parsing throws, the field stays null, so the next call tries the file
            // again.
            if (_starMap == null)
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StarMap.json");
                _starMap = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(File.ReadAllText(path));
            }
            return _starMap;
        }
    }

    /// <summary>
    /// The shortest route from the character's system to lastPoint, both ends included; empty when
    /// there is none.
    /// </summary>
    public static List<string> GetNewRoute(string lastPoint)
    {
        var start = MainDataModel.CurrentCharacter.SystemID.ToString();
        // Mapping the start to null marks it as visited and also ends the walk back in the route
        // loop.
        var previous = new Dictionary<string, string> { { start, null } };
        var queue = new Queue<string>();
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            var system = queue.Dequeue();
            // Systems are dequeued in breadth-first order, so the first chain that reaches the
            // goal has the fewest jumps. For example, A→B→C gives [A, B, C]; a goal equal to the
            // start gives just [start].
            if (system == lastPoint)
            {
                var route = new List<string>();
                for (var step = system; step != null; step = previous[step])
                {
                    route.Insert(0, step);
                }
                return route;
            }
            List<string> neighbours;
            if (!StarMap.TryGetValue(system, out neighbours))
            {
                continue;
            }
            // A system is marked when it is queued, so it enters the queue at most once.
            foreach (var next in neighbours.Where(n => !previous.ContainsKey(n)))
            {
                previous[next] = system;
                queue.Enqueue(next);
            }
        }
        return new List<string>();
    }
}
