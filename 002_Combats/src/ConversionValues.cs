/*
 * Converts an amount of a resource into a value by linear interpolation over a piecewise-linear
 * function, one function per resource, read from XML. LoadValuesFromXML fills parallel x and y
 * breakpoint arrays for each resource id. Convert picks the two breakpoints around the amount,
 * interpolates between them and rounds up.
 */
using System;
using System.Collections.Generic;
using System.Xml;

[Serializable]
public class ConversionValues : ConfigurationData
{
    [Serializable]
    private struct point
    {
        public int x;
        public int y;
    }
    [Serializable]
    private struct FunctionValues
    {
        public int[] x;
        public int[] y;
    }

    private const string RESOURCES_TAG = "Resource";
    private const string X_TAG = "x";
    private const string Y_TAG = "y";
    private const string ID_TAG = "id";

    /// <summary>
    /// Keyed by resource; the x and y arrays are parallel, indexed by each value node's i
    /// attribute.
    /// </summary>
    private Dictionary<Resource, FunctionValues> mFunctions;

    public ConversionValues(XmlDocument document)
    {
        LoadValuesFromXML(document);
    }

    public int Convert(Resource resource, int amount)
    {
        int result = -1;
        // Zero returns 0 without looking up the resource; any other amount needs the resource in
        // the table, or the dictionary indexer throws.
        if (amount == 0)
        {
            result = 0;
        }
        else
        {
            point p1, p2;
            GetPoints(amount, mFunctions[resource], out p1, out p2);
            result = Evaluate(amount, p1, p2);
        }

        return result;
    }


    public void LoadValuesFromXML(XmlDocument document)
    {
        mFunctions = new Dictionary<Resource, FunctionValues>();

        XmlNodeList resourceNodes = document.GetElementsByTagName(RESOURCES_TAG);
        foreach (XmlNode resourceNode in resourceNodes)
        {
            FunctionValues function = new FunctionValues();
            function.x = ExtractValues(resourceNode.SelectNodes(X_TAG));
            function.y = ExtractValues(resourceNode.SelectNodes(Y_TAG));
            // Add throws on a repeated resource id, so each Resource element needs a distinct id.
            mFunctions.Add(BuildingsConfiguration.ParseResource(resourceNode.Attributes[ID_TAG].Value), function);
        }
    }

    /// <summary>
    /// Extracts the nearer points to x
    /// </summary>
    /// <param name='x'>
    /// The value to find points relatives
    /// </param>
    /// <param name='values'>
    /// The function definition
    /// </param>
    private void GetPoints(int x, FunctionValues values, out point p1, out point p2)
    {
        int i = 0;
        bool found = false;

        // Scans down from the second-to-last breakpoint for the first x[j] strictly below the
        // amount and uses segment j..j+1. With x = {0,10,100}: 50 picks 10..100, 5 picks 0..10,
        // and 150 also picks 10..100 and extrapolates. If nothing matches, the first segment is
        // used. Each function needs at least two breakpoints.
        for (int j = values.x.Length - 2; !found && j >= 0; j--)
        {
            if (x > values.x[j])
            {
                i = j;
                found = true;
            }
        }

        p1.x = values.x[i];
        p1.y = values.y[i];

        p2.x = values.x[i + 1];
        p2.y = values.y[i + 1];
    }

    private int Evaluate(int x, point p1, point p2)
    {
        // With p1 = (10,5), p2 = (100,50) and x = 51: slope 45/90 = 0.5, times 41 is 20.5, plus 5
        // is 25.5, and CeilToInt gives 26.
        return UnityEngine.Mathf.CeilToInt(((float)(p2.y - p1.y)) / ((float)(p2.x - p1.x)) * (x - p1.x) + p1.y);
    }

    private int[] ExtractValues(XmlNodeList nodes)
    {
        // The array is sized by the node count, so an i at or beyond that count throws; a node
        // whose index or text fails to parse leaves its slot at 0.
        int[] list = new int[nodes.Count];
        int index;
        int value;

        foreach (XmlNode node in nodes)
        {
            if (int.TryParse(node.Attributes["i"].Value, out index))
            {
                if (int.TryParse(node.InnerText, out value))
                {
                    list[index] = value;
                }
            }
        }

        return list;
    }
}
