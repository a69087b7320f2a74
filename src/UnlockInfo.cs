/*
 * Keeps milestone unlocks for each generator type and answers questions about progress toward
 * them. dicItems maps each generator type to a SortedList keyed by goal, so every lookup walks
 * goals in ascending order. Multipliers are either taken from a single milestone or multiplied
 * together over all milestones reached. GetNextUnlockItem first extends the list with generated
 * milestones beyond the last one in the data, so a known generator always gets a next target.
 * lastId tracks the highest id seen so that generated items continue the id sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnlockInfo
{
    public class Item
    {
        private int id;
        private int generatorType;
        private int goal;
        private double profitMultiplier;
        private double speedMultiplier;

        public Item(int _id, int type, int numGoal, double profit, double speed)
        {
            id = _id;
            generatorType = type;
            goal = numGoal;
            profitMultiplier = profit;
            speedMultiplier = speed;
        }

        public Item(string[] data)
        {
            id = int.Parse(data[0]);
            generatorType = int.Parse(data[1]);
            goal = int.Parse(data[2]);
            profitMultiplier = double.Parse(data[3]);
            speedMultiplier = double.Parse(data[4]);
        }

        public int Id { get { return id; } }
        public int GeneratorType { get { return generatorType; } }
        public int Goal { get { return goal; } }
        public double ProfitMultiplier { get { return profitMultiplier; } }
        public double SpeedMultiplier { get { return speedMultiplier; } }
    }

    /// <summary>
    /// This is the highest item id seen so far, from data rows or generated items, and the next
    /// generated item uses lastId + 1.
    /// </summary>
    int lastId = 0;
    /// <summary>
    /// The outer key is the generator type, and the inner key is the goal, with goals kept in
    /// ascending order.
    /// </summary>
    private Dictionary<int, SortedList<int, Item>> dicItems = new Dictionary<int, SortedList<int, Item>>();
    //*** public functions***//

    #region DataAccess
    public List<int> GetListGenIds()
    {
        List<int> ids = new List<int>();
        foreach(int id in dicItems.Keys)
            ids.Add(id);
        return ids;
    }

    /// <summary>
    /// A list is created for a generator type on its first row, so every list in dicItems holds at
    /// least one item.
    /// </summary>
    public void AddItem(string[] record)
    {
        Item itemAchievement = new Item(record);
        SortedList<int, Item> listAchievement;

        if (dicItems.ContainsKey(itemAchievement.GeneratorType))
        {
            listAchievement = dicItems[itemAchievement.GeneratorType];
        }
        else
        {
            listAchievement = new SortedList<int, Item>();
            dicItems.Add(itemAchievement.GeneratorType, listAchievement);
        }
        // SortedList.Add throws if two rows give the same goal for one generator type.
        listAchievement.Add(itemAchievement.Goal, itemAchievement);
        lastId = Math.Max(lastId, itemAchievement.Id);
    }

    /// <summary>
    /// This reads only the milestone whose goal matches exactly. Any other goal, or an unknown
    /// generator, gives 1.
    /// </summary>
    public double GetRevenueMultiplier(int genType, int goal)
    {
        double mul = 1.0d; // base multiplier

        if (dicItems.ContainsKey(genType))
        {
            SortedList<int, Item> listAchievements = dicItems[genType];
            Item ach;
            if(listAchievements.TryGetValue(goal, out ach))
                mul = ach.ProfitMultiplier;
        }
        return mul;
    }

    /// <summary>
    /// This multiplies the profit multipliers of every milestone with a goal at or below lastGoal.
    /// For example, with goals 25 (×2), 50 (×3) and 100 (×2) and a lastGoal of 60, the result is 2
    /// × 3 = 6.
    /// </summary>
    public double GetAllRevenueMultiplier(int genType, int lastGoal)
    {
        double mul = 1.0d; // base multiplier

        if (dicItems.ContainsKey(genType))
        {
            SortedList<int, Item> listAchievements = dicItems[genType];

            foreach (KeyValuePair<int, Item> pair in listAchievements)
            {
                // we break if we found the goal > current goal
                if (pair.Key > lastGoal)
                    break;

                mul *= pair.Value.ProfitMultiplier;
            }
        }

        return mul;
    }

    /// <summary>
    /// This is the same cumulative product as GetAllRevenueMultiplier, but it uses the speed
    /// multipliers.
    /// </summary>
    public double GetSpeedUpMultiplier(int genType, int lastGoal)
    {
        double mul = 1.0d;

        if (dicItems.ContainsKey(genType))
        {
            SortedList<int, Item> listAchievements = dicItems[genType];

            foreach (KeyValuePair<int, Item> pair in listAchievements)
            {
                if (pair.Key > lastGoal)
                    break;

                mul *= pair.Value.SpeedMultiplier;
            }
        }
        return mul;
    }

    public double GetSpeedMultiplier(int genType, int goal)
    {
        double mul = 1.0d;
        if(dicItems.ContainsKey(genType))
        {
            SortedList<int, Item> listAchievements = dicItems[genType];
            Item ach;
            if(listAchievements.TryGetValue(goal, out ach))
                mul = ach.SpeedMultiplier;
        }
        return mul;
    }

    /// <summary>
    /// Returns a copy of the items in ascending goal order. An unknown generator gives an empty
    /// list.
    /// </summary>
    public List<Item> GetListUnlockItemByGenId(int genId)
    {
        List<Item> items = new List<Item>();
        if(dicItems.ContainsKey(genId))
        {
            foreach (Item it in dicItems[genId].Values)
                items.Add(it);
        }
        return items;
    }

    /// <summary>
    /// Appends milestones 1000 apart, with profit multiplier 5 and speed multiplier 1, until the
    /// last goal reaches curNumPost. For example, with a last goal of 500 and a curNumPost of 2100,
    /// it adds goals 1500 and 2500.
    /// </summary>
    private void GenNextItems(int genId, int curNumPost)
    {
        if (dicItems.ContainsKey(genId))
        {
            SortedList<int, Item> listItems = dicItems[genId];
            // This indexing relies on AddItem, which never leaves an empty list.
            int last = listItems.Keys[listItems.Keys.Count - 1];
            Item curItem = listItems[last];
            while(curItem.Goal < curNumPost)
            {
                Item newItem = new Item(lastId + 1, curItem.GeneratorType, curItem.Goal + 1000, 5, 1f);
                dicItems[genId].Add(newItem.Goal, newItem);
                lastId = newItem.Id;
                curItem = newItem;
            }
        }
    }

    /// <summary>
    /// Because GenNextItems first makes the last goal at least curNumPost, a known generator always
    /// returns an item, and only an unknown one gives null.
    /// </summary>
    public Item GetNextUnlockItem(int genId, int curNumPost)
    {
        Item itRes = null;
        if(dicItems.ContainsKey(genId))
        {
            GenNextItems(genId, curNumPost);
            SortedList<int, Item> listItems = dicItems[genId];

            foreach(int goal in listItems.Keys)
            {
                // The comparison uses >=, so a count that exactly equals a goal returns that
                // milestone as the next one.
                if (goal >= curNumPost)
                {
                    itRes = listItems[goal];
                    break;
                }
            }
        }
        return itRes;
    }

    /// <summary>
    /// This returns the milestone with the largest goal at or below curNumPost, or null if even the
    /// first goal is above it. It does not extend the list.
    /// </summary>
    public Item GetPreviousUnlockItem(int genId, int curNumPost)
    {
        Item itRes = null;
        if (dicItems.ContainsKey(genId))
        {
            SortedList<int, Item> listItems = dicItems[genId];

            foreach (int goal in listItems.Keys)
            {
                if (goal > curNumPost)
                {
                    break;
                }

                itRes = listItems[goal];
            }
        }
        return itRes;
    }

    /// <summary>
    /// The ratio is taken against the next goal counted from zero, not from the previous goal. For
    /// example, with goals 25 and 50 and a count of 30, the result is 30 / 50 = 0.6.
    /// </summary>
    public double GetPercentToNextItem(int genId, int curNumPost)
    {
        double per = 0f;
        if(dicItems.ContainsKey(genId))
        {
            SortedList<int, Item> listItems = dicItems[genId];
            int preGoal = 0, nextGoal = 0;

            foreach (int goal in listItems.Keys)
            {
                if (goal > curNumPost)
                {
                    nextGoal = goal;
                    break;
                }

                preGoal = goal;
            }

            // When no goal lies above curNumPost, nextGoal stays 0 and the result is 0. This method
            // does not generate further milestones.
            if (nextGoal > 0 && preGoal != nextGoal)
                per = curNumPost * 1.0d / nextGoal;
        }
        return per;
    }
    #endregion
}
