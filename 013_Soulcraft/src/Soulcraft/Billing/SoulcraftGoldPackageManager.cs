/*
 * Describes the gold packages on sale and maps product ids such as "gold3" to their data. Each
 * lookup table keys on the number after the first four characters of the id, as found by
 * ProductToIndex. Packages builds all ten SoulcraftGoldPackage objects from those tables on first
 * read and caches them, and ProductByIndex and ProductByPackageName return entries from that cache
 * or null. The static constructor joins the normal and bonus index lists into UsedProductIndices.
 */
using System;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Billing
{
    public class SoulcraftGoldPackage
    {
        private double dollarPrice;
        public string PackageId { get; set; }
        public SecureLong Amount { get; set; }
        public double DollarPrice 
        {
            get {
                return dollarPrice;
            }
            set {
                dollarPrice = value;
                // Setting the price also rebuilds LocalizedPrice with the "0.##" format and the
                // current culture: 9.99 gives "9.99 $", 1.5 gives "1.5 $" and 0 gives "0 $".
                LocalizedPrice = dollarPrice.ToString("0.##") + " $";
            }
        }
        public bool GivesGoldmembership { get; set; }
        /// <summary>
        /// Not set by either constructor, so it stays 0 unless assigned afterwards, as Packages
        /// does.
        /// </summary>
        public int BonusPercent { get; set; }
        public bool IsPopular { get; set; }
        /// <summary>
        /// May be overwritten on its own, but a later DollarPrice assignment replaces it again.
        /// </summary>
        public string LocalizedPrice { get; set; }

        public SoulcraftGoldPackage()
            :this("", 0, 0.0, false, false)
        {
        }
        public SoulcraftGoldPackage(string packageId, SecureLong amount, double dollarPrice, bool givesGoldmembership, bool isPopular)
        {
            this.PackageId = packageId;
            this.Amount = amount;
            this.DollarPrice = dollarPrice;
            this.GivesGoldmembership = givesGoldmembership;
            this.IsPopular = isPopular;
        }
    }

    public class SoulcraftGoldPackageManager
    {
        public const int PackageIndexVersion = 3;

        public const int NumberOfPackages = 10;

        private static SoulcraftGoldPackage[] packages;
        public static SoulcraftGoldPackage[] Packages
        {
            get
            {
                // Built on first read and then kept in the static field.
                if (packages == null)
                {
                    packages = new SoulcraftGoldPackage[NumberOfPackages];

                    for (int i = 0; i < packages.Length; ++i)
                    {
                        // Keys run gold1 to gold10 as i goes from 0 to 9.
                        string key = "gold" + (i + 1);
                        SecureLong goldValue = ProductToGoldValue(key);
                        double price = ProductToDollarPrice(key);

                        // Every package gives membership except i 0, 6 and 7, which are gold1,
                        // gold7 and gold8.
                        bool givesGoldMembership = i != 0 && i != 6 && i != 7;

                        // Only gold3 is marked popular.
                        bool is_popular = i == 2;

                        // ProductToIndex("gold3") is 3, so it goes in slot 2, the same as i;
                        // packages end up in id order.
                        packages[ProductToIndex(key) - 1] = new SoulcraftGoldPackage(key, goldValue, price, givesGoldMembership, is_popular);
                        packages[ProductToIndex(key) - 1].BonusPercent = ProductToBonusPercent(key);
                    }
                }
                return packages;
            }
        }

        /// <summary>
        /// Index 1 is not in either list.
        /// </summary>
        public static readonly int[] UsedNormalProductIndices = {NumberOfPackages, 2, 3, 4, 5, 6, 7};
        public static readonly int[] UsedBonusProductIndices = { 8, 9 };

        public static int[] UsedProductIndices = new int[UsedNormalProductIndices.Length + UsedBonusProductIndices.Length];
        
        static SoulcraftGoldPackageManager()
        {
            // Copies the normal list and then the bonus list: i from 0 to 6 takes 10, 2, 3, 4, 5,
            // 6, 7, and i 7 and 8 map to bonus entries 0 and 1, giving 8 and 9.
            for (int i = 0; i < UsedProductIndices.Length; ++i)
            {
                int idx = (i < UsedNormalProductIndices.Length) ? i : i - UsedNormalProductIndices.Length;
                UsedProductIndices[i] = (i < UsedNormalProductIndices.Length) ? UsedNormalProductIndices[idx] : UsedBonusProductIndices[idx];
            }
        }

        #region Methods

        public static SoulcraftGoldPackage ProductByIndex(int id)
        {
            // Ids are 1-based: id 1 reads slot 0, while id 0 or 11 logs a warning and returns
            // null.
            int idx = id - 1;

            if (idx < 0 || idx >= Packages.Length)
            {
                Log.Warning("You try to get a package with a wrong index. (ID:" + id + ")");
                return null;
            }

            return Packages[idx];
        }

        public static SoulcraftGoldPackage ProductByPackageName(string packageName)
        {
            // "gold10" maps to slot 9. "gold11" gives 10, which is past the end, and an unparsable
            // name gives 0 and then -1; both log a warning and return null.
            int idx = ProductToIndex(packageName) - 1;

            if (idx < 0 || idx >= Packages.Length)
            {
                Log.Warning("You try to get a package with a wrong package name. (PackageName:" + packageName + ")");
                return null;
            }

            return Packages[idx];
        }

        /// <summary>
        /// The one package sold through carrier billing: the first, gold1.
        /// </summary>
        public static SoulcraftGoldPackage GetFortumoPackage()
        {
            return ProductByIndex(1);
        }

        public static int ProductToIndex(string productId)
        {
            // Stays 0 when the id is too short or cannot be parsed; every table below maps 0 to
            // its default.
            int idx = 0;
            try
            {
                // Ids of four characters or fewer, such as "gold", return 0 without a warning.
                if (productId.Length > 4)
                {
                    // strip the "gold" of the product id to get the index
                    string indexStr = productId.Substring(4);
                    idx = Int32.Parse(indexStr);
                }
            }
            catch (Exception)
            {
                Log.Warning("Invalid productId: " + productId);
            }
            return idx;
        }

        private static SecureLong ProductToGoldValue(string productId)
        {
            // Keyed by the parsed index; an index outside 1 to 10 gives 0 gold.
            switch (ProductToIndex(productId))
            {
                case 1: return 320;
                case 2: return 1000;
                case 3: return 2200;
                case 4: return 7300;
                case 5: return 14000;
                case 6: return 33000;
                case 7: return 160;
                case 8: return 320;
                case 9: return 1000;
                case 10: return 0;
                default: return 0;
            }
        }

        private static double ProductToDollarPrice(string productId)
        {
            // An index outside 1 to 10 gives a price of 0.00.
            switch (ProductToIndex(productId))
            {
                case 1: return 1.99;
                case 2: return 4.99;
                case 3: return 9.99;
                case 4: return 29.99;
                case 5: return 49.99;
                case 6: return 99.99;
                case 7: return 0.99;
                case 8: return 0.99;
                case 9: return 1.99;
                case 10: return 1.99;
                default: return 0.00;
            }
        }

        private static int ProductToBonusPercent(string productId)
        {
            // An index outside 1 to 10 gives 0 percent.
            switch (ProductToIndex(productId))
            {
                case 1: return 0; // $1.99
                case 2: return 25;
                case 3: return 35; // $9.99
                case 4: return 50;
                case 5: return 75;
                case 6: return 99;
                case 7: return 0; // 0.99
                case 8: return 100; // 0.99
                case 9: return 60; // 1.99
                case 10: return 0; // 1.99
                default: return 0;
            }
        }

        public static string ProductToMaterialName(string productId)
        {
            // Several indices share a material name; an unknown index gives an empty string.
            switch (ProductToIndex(productId))
            {
                case 1: return "Goldpack02Dollar";
                case 2: return "Goldpack05Dollar";
                case 3: return "Goldpack10Dollar";
                case 4: return "Goldpack30Dollar";
                case 5: return "Goldpack50Dollar";
                case 6: return "Goldpack99Dollar";
                case 7: return "Goldpack02Dollar";
                case 8: return "Goldpack02Dollar";
                case 9: return "Goldpack05Dollar";
                case 10: return "Goldmember";
                default: return "";
            }
        }

        #endregion Methods
    }
}
