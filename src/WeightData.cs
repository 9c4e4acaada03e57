/*
 * One weighted entry of an endless-mode group list: the ids from..to, drawn with the given weight.
 */
using System.Collections.Generic;

public struct WeightData
{
    public int weight;

    /// <summary>
    /// The ids from..to in order; empty when from is greater than to.
    /// </summary>
    public List<int> datas;

    public int Count
    {
        get { return datas.Count; }
    }

    public WeightData(int from, int to, int weight)
    {
        this.weight = weight;
        datas = new List<int>();
        for (int i = from; i <= to; ++i)
        {
            datas.Add(i);
        }
    }
}
