/*
 * Process-wide game state is held in static fields with built-in defaults. Currencies and item
 * counts are UniRx ReactiveProperty values that notify subscribers, next to plain int counters.
 * Fixed-size tables cover tutorials, pack purchases, lands, heroes, dragons and two map tables.
 * The class itself has no load or save logic, and every reader and writer shares the same static
 * instances, so a change anywhere is seen everywhere. Table entries are reached by array position,
 * so their order is part of the data.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// A plain class, not a MonoBehaviour, used only through its static members; its static
/// initializers have run by the time any of them is first accessed.
/// </summary>
public class GamePlayerPrefs
{
    /// <summary>
    /// Starts at 0. As a plain int, changing it notifies nobody, unlike the ReactiveProperty fields
    /// below.
    /// </summary>
    public static int countAds = 0;
    /// <summary>
    /// Plain int defaulting to 0, with no notification on change.
    /// </summary>
    public static int isRate = 0;
    /// <summary>
    /// A new ReactiveProperty&lt;int&gt; starts at 0. Setting Value publishes to subscribers only
    /// when the new value differs from the current one, and a new subscriber receives the current
    /// value at once. Assigning a new object to this field would leave existing subscribers
    /// attached to the old one.
    /// </summary>
    public static ReactiveProperty<int> coin= new ReactiveProperty<int>();
    public static ReactiveProperty<int>  diamond= new ReactiveProperty<int>();
   
    /// <summary>
    /// The four item counts follow the same ReactiveProperty rules as coin and diamond, each
    /// starting at 0.
    /// </summary>
    public static ReactiveProperty<int> searchItem= new ReactiveProperty<int>();
    public static ReactiveProperty<int> bombItem = new ReactiveProperty<int>();
    public static ReactiveProperty<int> refreshItem = new ReactiveProperty<int>();
    public static ReactiveProperty<int> energyItem = new ReactiveProperty<int>();

    /// <summary>
    /// Eighteen slots, all 0. Valid indexes are 0 to 17, and any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static int[] Tutorials = new int[18];
    /// <summary>
    /// Three slots, indexes 0 to 2, all starting at 0.
    /// </summary>
    public static int[] packPurchase = new int[3];
    /// <summary>
    /// Five slots where only index 0 starts at 1 and the rest start at 0.
    /// </summary>
    public static int[] Lands = new int[] { 1, 0, 0, 0, 0 };

    /// <summary>
    /// Each entry takes a string id and three ints that all start at 0. Ids come in three groups by
    /// first letter, n then h then m, each using the suffixes 5, 6, 15, 16, 20, 23, 24 and 26
    /// through 38. Any lookup by position depends on this exact order, so new entries belong at the
    /// end.
    /// </summary>
    public static HeroPrefs[] HeroPrefs = new HeroPrefs[]
    {
        new HeroPrefs("n5",0,0,0),
        new HeroPrefs("n6",0,0,0),
         new HeroPrefs("n15",0,0,0),
        new HeroPrefs("n16",0,0,0),
        new HeroPrefs("n20",0,0,0),
        new HeroPrefs("n23",0,0,0),
        new HeroPrefs("n24",0,0,0),
        new HeroPrefs("n26",0,0,0),
        new HeroPrefs("n27",0,0,0),
        new HeroPrefs("n28",0,0,0),
        new HeroPrefs("n29",0,0,0),
        new HeroPrefs("n30",0,0,0),
        new HeroPrefs("n31",0,0,0),
        new HeroPrefs("n32",0,0,0),
        new HeroPrefs("n33",0,0,0),
        new HeroPrefs("n34",0,0,0),
        new HeroPrefs("n35",0,0,0),
        new HeroPrefs("n36",0,0,0),
        new HeroPrefs("n37",0,0,0),
        new HeroPrefs("n38",0,0,0),
        new HeroPrefs("n38",0,0,0),

        new HeroPrefs("h5",0,0,0),
        new HeroPrefs("h6",0,0,0),
         new HeroPrefs("h15",0,0,0),
        new HeroPrefs("h16",0,0,0),
        new HeroPrefs("h20",0,0,0),
        new HeroPrefs("h23",0,0,0),
        new HeroPrefs("h24",0,0,0),
        new HeroPrefs("h26",0,0,0),
        new HeroPrefs("h27",0,0,0),
        new HeroPrefs("h28",0,0,0),
        new HeroPrefs("h29",0,0,0),
        new HeroPrefs("h30",0,0,0),
        new HeroPrefs("h31",0,0,0),
        new HeroPrefs("h32",0,0,0),
        new HeroPrefs("h33",0,0,0),
        new HeroPrefs("h34",0,0,0),
        new HeroPrefs("h35",0,0,0),
        new HeroPrefs("h36",0,0,0),
        new HeroPrefs("h37",0,0,0),
        new HeroPrefs("h38",0,0,0),
        new HeroPrefs("m5",0,0,0),
        new HeroPrefs("m6",0,0,0),
         new HeroPrefs("m15",0,0,0),
        new HeroPrefs("m16",0,0,0),
        new HeroPrefs("m20",0,0,0),
        new HeroPrefs("m23",0,0,0),
        new HeroPrefs("m24",0,0,0),
        new HeroPrefs("m26",0,0,0),
        new HeroPrefs("m27",0,0,0),
        new HeroPrefs("m28",0,0,0),
        new HeroPrefs("m29",0,0,0),
        new HeroPrefs("m30",0,0,0),
        new HeroPrefs("m31",0,0,0),
        new HeroPrefs("m32",0,0,0),
        new HeroPrefs("m33",0,0,0),
        new HeroPrefs("m34",0,0,0),
        new HeroPrefs("m35",0,0,0),
        new HeroPrefs("m36",0,0,0),
        new HeroPrefs("m37",0,0,0),
        new HeroPrefs("m38",0,0,0),
    };
    /// <summary>
    /// Five entries whose first argument equals their array position, 0 to 4, with the other two
    /// ints at 0. As long as the order is kept, a lookup by position and one by that first argument
    /// give the same entry.
    /// </summary>
    public static DragonPrefs[] DragonPrefs ={
        new DragonPrefs(0,0,0),
        new DragonPrefs(1,0,0),
        new DragonPrefs(2,0,0),
        new DragonPrefs(3,0,0),
        new DragonPrefs(4,0,0),
    };


    /// <summary>
    /// Both counters start at 0 and, as plain ints, raise no notification when changed.
    /// </summary>
    public static int countEnemy = 0;
    public static int daySave = 0;


    /// <summary>
    /// 125 entries in five consecutive blocks of 25, each block numbering its entries 1 to 25 in
    /// the first argument, so that number repeats. Number n in block b (counted from 0) sits at
    /// index b*25 + n - 1; block 1, number 11 is at 1*25 + 11 - 1 = 35. The second argument is 1
    /// only at indexes 0 and 35, and the third is always 0. The fourth is 2 at number 25 of every
    /// block, and 1 at 2, 8, 15 and 20 in block 0 and at 5, 10, 15 and 20 elsewhere.
    /// </summary>
    public static MapPrefs[] MapPrefs ={

        new MapPrefs(1,1,0,0),
        new MapPrefs(2,0,0,1),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,0),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,1),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,0),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),

         new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,1,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
        new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
        new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
         new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
    };

    /// <summary>
    /// This table has the same 125-entry, five-block layout, indexing and fourth-argument pattern
    /// as MapPrefs. The one difference is index 35 (block 1, number 11), whose second argument is 0
    /// here, so only index 0 has a second argument of 1. The two arrays are separate objects, so
    /// writing to one leaves the other unchanged.
    /// </summary>
    public static MapPrefs[] HardMapPrefs ={

        new MapPrefs(1,1,0,0),
        new MapPrefs(2,0,0,1),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,0),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,1),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,0),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),

         new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
        new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
        new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
         new MapPrefs(1,0,0,0),
        new MapPrefs(2,0,0,0),
        new MapPrefs(3,0,0,0),
        new MapPrefs(4,0,0,0),
        new MapPrefs(5,0,0,1),
        new MapPrefs(6,0,0,0),
        new MapPrefs(7,0,0,0),
        new MapPrefs(8,0,0,0),
        new MapPrefs(9,0,0,0),
        new MapPrefs(10,0,0,1),
        new MapPrefs(11,0,0,0),
        new MapPrefs(12,0,0,0),
        new MapPrefs(13,0,0,0),
        new MapPrefs(14,0,0,0),
        new MapPrefs(15,0,0,1),
        new MapPrefs(16,0,0,0),
        new MapPrefs(17,0,0,0),
        new MapPrefs(18,0,0,0),
        new MapPrefs(19,0,0,0),
        new MapPrefs(20,0,0,1),
        new MapPrefs(21,0,0,0),
        new MapPrefs(22,0,0,0),
        new MapPrefs(23,0,0,0),
        new MapPrefs(24,0,0,0),
        new MapPrefs(25,0,0,2),
    };
}
