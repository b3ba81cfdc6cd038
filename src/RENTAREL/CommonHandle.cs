/*
 * Provides static lookup data and difficulty formulas: a terminus range, several fixed string
 * lists grouped by theme, and two functions that derive a target count and a time allowance from
 * the level number. CountTime builds on CountTarget, so changing the target curve also changes the
 * time curve. The string arrays are independent of both.
 */
using UnityEngine;

namespace RENTAREL
{
    public static class CommonHandle
    {
        /// <summary>
        /// 终点站范围
        /// </summary>
        public static float TerminusRange = 1.5f;


        public static string[] aa = new string[1]
        {
            "1",
        };

        /// <summary>
        /// Each array here declares its length, and C# rejects an initializer whose element count
        /// differs, so adding or removing an entry means changing the number too. Entries are in
        /// case-insensitive alphabetical order, so inserting one shifts the index of every later
        /// entry.
        /// </summary>
        public static string[] animal = new string[29]
        {
            "cat",
            "cow",
            "dog",
            "duck",
            "eagle",
            "elephant",
            "fish",
            "fox",
            "frog",
            "giraffe",
            "hen",
            "hippo",
            "horse",
            "leopard",
            "LesserPanda",
            "monkey",
            "mouse",
            "octopus",
            "owl",
            "panda",
            "pig",
            "quail",
            "rabbit",
            "shark",
            "sheep",
            "tiger",
            "whale",
            "wolf",
            "zebra"
        };

        /// <summary>
        /// Mixed-case entries such as "Hambuger" are stored exactly as written, and ordinary C#
        /// string equality against them is case-sensitive.
        /// </summary>
        public static string[] food = new string[28]
        {
            "acorn",
            "apple",
            "banana",
            "cake",
            "can",
            "candy",
            "carrot",
            "cherry",
            "egg",
            "garlic",
            "Hambuger",
            "icecream",
            "ink",
            "jar",
            "juice",
            "kiwi",
            "lemon",
            "mushroom",
            "onion",
            "orange",
            "pea",
            "pizza",
            "pumpkin",
            "queen",
            "tomato",
            "top",
            "watermelon",
            "yam"
        };

        /// <summary>
        /// Nine digit entries come first and then 26 letters, so digits 1 to 9 sit at indices 0 to
        /// 8 and A is at index 9. There is no entry for zero.
        /// </summary>
        public static string[] letter = new string[35]
        {
            "number_1",
            "number_2",
            "number_3",
            "number_4",
            "number_5",
            "number_6",
            "number_7",
            "number_8",
            "number_9",
            "Text_A",
            "Text_B",
            "Text_C",
            "Text_D",
            "Text_E",
            "Text_F",
            "Text_G",
            "Text_H",
            "Text_I",
            "Text_J",
            "Text_K",
            "Text_L",
            "Text_M",
            "Text_N",
            "Text_O",
            "Text_P",
            "Text_Q",
            "Text_R",
            "Text_S",
            "Text_T",
            "Text_U",
            "Text_V",
            "Text_W",
            "Text_X",
            "Text_Y",
            "Text_Z"
        };

        /// <summary>
        /// Variants such as "book2" and "ring2" are separate entries that follow their base name,
        /// for 40 entries in all.
        /// </summary>
        public static string[] life = new string[40]
        {
            "ball",
            "basket",
            "book",
            "book2",
            "broom",
            "chair",
            "clock",
            "cup",
            "Cylinder",
            "Cylinder2",
            "desk",
            "driver",
            "drum",
            "football",
            "fork",
            "grape",
            "ham",
            "harp",
            "house",
            "kettle",
            "key",
            "kleenex",
            "lamp",
            "letter",
            "lipstick",
            "magnet",
            "mike",
            "note",
            "nut",
            "pen",
            "piano",
            "ring",
            "ring2",
            "scissors",
            "spoon",
            "tambourine",
            "trumpet",
            "umbrella",
            "violin",
            "volleyball"
        };

        public static string[] other = new string[39]
        {
            "bone",
            "bow",
            "Capsule",
            "coin",
            "Cube",
            "dice",
            "exclamationmark",
            "fan",
            "ghost",
            "giftbox",
            "goldcoinbag1",
            "goldcoinbag2",
            "heart",
            "helmet",
            "ice",
            "igloo",
            "jewel",
            "leaf",
            "log",
            "megaphone",
            "newspaper",
            "pencil",
            "potion_Alpha2",
            "questionmark",
            "rainbow",
            "robot",
            "rose",
            "shield",
            "skull",
            "star",
            "table",
            "treasurechest",
            "tree",
            "trophy",
            "waffle",
            "window",
            "xylophone",
            "yarn",
            "yogurt"
        };

        public static string[] travel = new string[21]
        {
            "airplane",
            "backpack",
            "bag",
            "balloon",
            "bicycle",
            "canon",
            "car",
            "earth",
            "hat",
            "monitor",
            "planet",
            "radio",
            "rocket",
            "scooter",
            "ship",
            "shoes",
            "smartphones",
            "tank",
            "train",
            "ufo",
            "wheel"
        };

        /// <summary>
        /// Level 1 is a special case that returns 2. From level 2 the count starts at 10 and grows
        /// by 4 per level (the factors 2 * 2), reaching the cap of 50 at level 12.
        /// </summary>
        public static int CountTarget(int level)
        {
            if(level == 1)
            {
                return 2;
            }

            // Level 3 gives 14 and level 7 gives 30, and every level from 12 up stays at 50. Level
            // 0 gives 2 from this formula, and lower levels go negative.
            return Mathf.Min(10 + (level - 2) * 2 * 2, 50);
        }

        /// <summary>
        /// Level 1 returns a fixed 30. Other levels base their time on half the target count, and
        /// the cost per unit rises by 0.1 for each unit.
        /// </summary>
        public static int CountTime(int level)
        {
            if (level == 1)
            {
                return 30;
            }

            // CountTarget never exceeds 50, so x never exceeds 25 and the cap of 50 here is never
            // reached. Level 2 gives x = 5.
            int x = (int)Mathf.Min(CountTarget(level) / 2f, 50);
            // The result is cut to an int: level 2 gives 5 * 5.5 = 27.5, returned as 27, and level
            // 12 and up give 25 * 7.5 = 187.5, returned as 187.
            return (int)(x * (5 + x * 0.1f));
        }
    }
}
