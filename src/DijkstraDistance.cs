/*
 * Runs Dijkstra's shortest-path search outward from the level's end node over the grid's walkable
 * nodes. It writes each node's distance and predecessor onto the node and stores the largest
 * finite distance on GridManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DijkstraDistance {


    public static void CalculateDistance() {
        NodeObject[,] gridPositions = GridManager.Instance.GetGridObject().NodeObjects;
        List<NodeObject> Q = new List<NodeObject>();

        //Set initial values and fill listof free positions
        foreach (NodeObject node in gridPositions) {
            // Every node is reset first, so values from an earlier run never leak. Nodes with
            // nodeType 0 or below are left at infinity and never enter Q.
            node.dijkstraDist = Mathf.Infinity;
            node.dijkstraPrev = null;
            if (node.nodeType > 0) {
                Q.Add(node);
            }
        }

        // Set end node values. This is where we start calculating djkstra distance
        NodeObject u = GridManager.Instance.gridObject.GetEndNodeObject();
        // The end node is the source of the search, with distance 0 and itself as predecessor.
        u.dijkstraPrev = u;
        u.dijkstraDist = 0;
        Q.Remove(u);

        // Calculate Dijkstra distance
        while (Q.Count > 0) {
            var neighbours = u.GetNeighbours();
            foreach (NodeObject nodeObj in neighbours) {
                if (Q.Contains(nodeObj)) {
                    // The step cost is the straight-line distance between the integer positions.
                    // For example, (2,3) to (3,3) costs 1.
                    float alt = u.dijkstraDist + (Vector2.Distance(nodeObj.GetIntPosition(), u.GetIntPosition()));
                    if (alt < nodeObj.dijkstraDist) {
                        nodeObj.dijkstraDist = alt;
                        nodeObj.dijkstraPrev = u;
                    }
                }
            }
            // Each round sorts all unvisited nodes and takes the one with the smallest tentative
            // distance.
            u = Q.OrderBy(node => node.dijkstraDist).First();
            Q.Remove(u);
        }

        // Find larges dijsktra distance for linearization of nodes
        float maxDj = 0;
        foreach (NodeObject node in gridPositions) {
            // Nodes still at infinity are skipped so they cannot become the maximum. If no node
            // qualifies, the maximum stays 0.
            if (node.nodeType > 0 && node.dijkstraDist < Mathf.Infinity) {
                if (node.dijkstraDist > maxDj) {
                    maxDj = node.dijkstraDist;
                }
            }
        }
        GridManager.Instance.maxDijkstraDistance = maxDj;
    }
}
