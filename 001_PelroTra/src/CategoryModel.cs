/*
 * Defines a category record plus three static lookup tables and a nested enum. The tables map
 * string keys to display names or image URLs. They are built once when the type is first
 * initialized, so every caller reads the same shared Dictionary objects. Lookups must use string
 * keys: an integer ID such as 7 has to become "7" before indexing, which then returns "Sweets"
 * from GetCategoryList. The enum gives the Category property its typed values, and those values
 * are kept apart from the string keys of the tables.
 */
using System.Collections.Generic;
using static PelroTra.CategoryModel;

namespace PelroTra
{
    /// <summary>
    /// Instances carry their own ID, Category and PageSize, while the dictionaries are static. An
    /// Add or Remove made through the type name therefore changes the table seen by all code in the
    /// process.
    /// </summary>
    public class CategoryModel
    {
        /// <summary>
        /// Integer key of the record; nothing here ties it to the string keys of the tables, so
        /// turning it into a lookup key needs a conversion such as ToString.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Typed with the nested enum, so a new instance starts at 0, which matches no named member
        /// because numbering begins at Roti = 1. Any int can still be cast in; for example,
        /// (CategoryName)9 is stored without error although no member has that value.
        /// </summary>
        public CategoryName Category { get; set; }
        /// <summary>
        /// Held as a string, so a numeric size such as 20 must be parsed before use as a number; it
        /// is null on a new instance until set.
        /// </summary>
        public string PageSize { get; set; }

        /// <summary>
        /// Maps keys "1" through "10" to category names. A collection initializer calls Add for
        /// each pair, so a repeated key would throw ArgumentException during type initialization,
        /// which surfaces as TypeInitializationException on first use of CategoryModel. Reading a
        /// missing key such as "11" through the indexer throws KeyNotFoundException, while
        /// TryGetValue returns false instead. Keys compare with the default ordinal string
        /// comparer, so "01" does not match "1".
        /// </summary>
        public static Dictionary<string, string> GetCategoryList = new Dictionary<string, string>
        {
             { "1", "Roti" },
             { "2", "Sabzi" },
             { "3", "Vegetarian" },
             { "4", "IceCream" },
             { "5", "vegetable" },
             { "6", "Curry" },
             { "7", "Sweets" },
             { "8", "Rice" },
             { "9", "Baking" },
          { "10", "Namkeen" }
        };

        /// <summary>
        /// Uses the same ten keys as GetCategoryList, so one string indexes both tables: "2" yields
        /// "Sabzi" from the first table and a URL from this one. Values are plain strings, and
        /// nothing in the type checks their format.
        /// </summary>
        public static Dictionary<string, string> GetCategoryImage = new Dictionary<string, string>
        {
           { "1", "https://pelrotra.com/images/choliya-laddu-recipe.jpg" },
           { "2", "https://pelrotra.com/files/cookies_156124140.jpg" },
           { "3", "Vegetarian" },
           { "4", "IceCream" },
           { "5", "vegetable" },
           { "6", "Curry" },
           { "7", "Sweets" },
           { "8", "Rice" },
           { "9", "Baking" },
          { "10", "Namkeen" }
        };

        /// <summary>
        /// Sparse table from numeric string keys to image URLs. The keys jump, for example "1",
        /// "3", "7", so "2" is absent and an indexer lookup for it throws KeyNotFoundException.
        /// Values are not unique: "353", "380", "916" and "2090" all point to the same image.
        /// Because of that, inverting the table into a URL-to-key map with Add would throw on the
        /// repeated URL, and plain assignment would keep only the last key for each URL. Like the
        /// other tables, it is filled by Add calls, so every key listed must be distinct.
        /// </summary>
        public static Dictionary<string, string> CategoryImage = new Dictionary<string, string>
        {
                    {"1","https://pelrotra.com/imgpst/featured/Til-mungfali-ladoo.JPG"},
                    {"3","https://pelrotra.com/imgpst/featured/chocolate-nan-khatai.jpg"},
                    {"7","https://pelrotra.com/imgpst/featured/paneer-angara.JPG"},
                    {"9","https://pelrotra.com/imgpst/featured/Sattu-drink.jpg"},
                    {"12","https://pelrotra.com/imgpst/featured/appe-mango.JPG"},
                    {"16","https://pelrotra.com/imgpst/featured/sindhi-kadhi.JPG"},
                    {"17","https://pelrotra.com/imgpst/featured/veg-tehri.jpg"},
                    {"18","https://pelrotra.com/imgpst/featured/dal-kebab.JPG"},
                    {"45","https://pelrotra.com/imgpst/featured/sago-pearls-pudding.JPG"},
                    {"47","https://pelrotra.com/imgpst/featured/raw-mango-chutney-achar-recipe.jpg"},
                    {"48","https://pelrotra.com/imgpst/featured/kadhi-without-dahi.jpg"},
                    {"74","https://pelrotra.com/imgpst/featured/Amboli.JPG"},
                    {"81","https://pelrotra.com/images/broccoli-salad.jpg"},
                    {"89","https://pelrotra.com/imgpst/featured/Fruit-Lollies.JPG"},
                    {"90","https://pelrotra.com/images/apple-murabba.jpg"},
                    {"95","https://pelrotra.com/imgpst/featured/gobhi-aloo-kofta-curry.JPG"},
                    {"96","https://pelrotra.com/imgpst/featured/Curd-riceFeatured image.JPG"},
                    {"97","https://pelrotra.com/imgpst/featured/veg-masala-khichdi.png"},
                    {"98","https://pelrotra.com/imgpst/featured/luchi-puri.JPG"},
                    {"99","https://pelrotra.com/images/strawberry jam recipe.jpg"},
                    {"182","https://pelrotra.com/imgpst/featured/prasad-saptami.JPG"},
                    {"183","https://pelrotra.com/images/kasuri-methi-microwave.jpg"},
                    {"184","https://pelrotra.com/imgpst/featured/masala-achaar.jpg"},
                    {"227","https://pelrotra.com/imgpst/featured/mirchi-vada.JPG"},
                    {"239","https://pelrotra.com/imgpst/featured/nan-khatai-on-cooker.jpg"},
                    {"242","https://pelrotra.com/imgpst/featured/what-is-rajgira.jpg"},
                    {"257","https://pelrotra.com/images/Kesar-Peda-in-Microwave.jpg"},
                    {"259","https://pelrotra.com/imgpst/featured/custard-halwa.JPG"},
                    {"269","https://pelrotra.com/imgpst/featured/Singada-aata-Laddo.jpg"},
                    {"275","https://pelrotra.com/imgpst/featured/kheer-sabudana-mango.JPG"},
                    {"293","https://pelrotra.com/imgpst/featured/Nutri-Kulcha.JPG"},
                    {"308","https://pelrotra.com/imgpst/featured/Kadai-chole-recipes.jpg"},
                    {"309","https://pelrotra.com/imgpst/featured/dal-palak-recipes.jpg"},
                    {"343","https://pelrotra.com/imgpst/featured/Vart-Ki-Thali.jpg"},
                    {"346","https://pelrotra.com/imgpst/featured/nan-khatai-on-cooker.jpg"},
                    {"347","https://pelrotra.com/images/chocolate-cake.jpg"},
                    {"350","https://pelrotra.com/images/Mushroom-Soup-Recipe.jpg"},
                    {"351","https://pelrotra.com/imgpst/featured/bhaat-rice .JPG"},
                    {"352","https://pelrotra.com/imgpst/featured/aata-dal-kachodi.JPG"},
                    {"353","https://pelrotra.com/imgpst/featured/choco_gulab_jamun.JPG"},
                    {"354","https://pelrotra.com/imgpst/featured/ribbon-murukku.JPG"},
                    {"355","https://pelrotra.com/imgpst/featured/luchi-puri.JPG"},
                    {"356"," https://pelrotra.com/images/cheese-naan-recipe.jpg"},
                    {"357","https://pelrotra.com/imgpst/featured/paratha-rajasthani.JPG"},
                    {"359","https://pelrotra.com/imgpst/featured/aloo-mangori-sabji.jpg"},
                    {"360","https://pelrotra.com/imgpst/featured/steamed-sandesh.JPG"},
                    {"361","https://pelrotra.com/imgpst/featured/Khandvi.jpg"},
                    {"362", "https://pelrotra.com/imgpst/featured/bajara-bhat.JPG"},
                    {"363","https://pelrotra.com/imgpst/featured/Veg-Rice-Roti.JPG"},
                    {"364","https://pelrotra.com/imgpst/featured/Veg-moong-dal-idli.JPG"},
                    {"365","https://pelrotra.com/imgpst/featured/Vart-ke-pakode.JPG"},
                    {"366","https://pelrotra.com/imgpst/featured/maida-masala-mathri.JPG"},
                    {"367","https://pelrotra.com/imgpst/featured/aloo-atta-stuffed-kachori.JPG"},
                    {"368","https://pelrotra.com/imgpst/featured/Aloo-Matari.jpg"},
		            {"369","https://pelrotra.com/imgpst/featured/Aate-ki-Nimki.JPG"},
		            {"370","https://pelrotra.com/imgpst/featured/Methi-Debra.png"},
		            {"375","https://pelrotra.com/imgpst/featured/soya-chaap-lifafa.JPG"},
		            {"376","https://pelrotra.com/imgpst/featured/Moong-dal-barfi.JPG"},
		            {"377","https://pelrotra.com/imgpst/featured/Currry-moongdal-gobi.png"},
		            {"378","https://pelrotra.com/imgpst/featured/sweet-imli-chutney.jpg"},
		            {"379","https://pelrotra.com/imgpst/featured/chena-malai-sandwich.jpg"},
                    {"380","https://pelrotra.com/imgpst/featured/choco_gulab_jamun.JPG"},
                    {"425","https://pelrotra.com/imgpst/featured/ribbon-murukku.JPG"},
                    {"426","https://pelrotra.com/images/caramelized-cashews.jpg"},
                    {"438","https://pelrotra.com/imgpst/featured/Sattu-drink.jpg"},
                    {"526","https://pelrotra.com/imgpst/featured/Bread-snack-pinwheel.jpg"},
                    {"612","https://pelrotra.com/imgpst/featured/Vart-Ki-Thali.jpg"},
                    {"655","https://pelrotra.com/imgpst/featured/semolina-papad.jpg"},
                    {"754","https://pelrotra.com/imgpst/featured/lauki-burfi-recipes.jpg"},
                    {"914","https://pelrotra.com/imgpst/featured/sweet-lai-recipe.jpg"},
                    {"915","https://pelrotra.com/imgpst/featured/Mayonnise-Products.JPG"},
                    {"916","https://pelrotra.com/imgpst/featured/choco_gulab_jamun.JPG"},
                    {"972","https://pelrotra.com/imgpst/featured/Vart-ke-pakode.JPG"},
                    {"975","https://pelrotra.com/imgpst/featured/sandwich-corn.JPG"},
                    {"1031","https://pelrotra.com/imgpst/featured/sago-pearls-pudding.JPG"},
                    {"1032","https://pelrotra.com/imgpst/featured/coconut-kalakand.JPG"},
                    {"1043","https://pelrotra.com/images/kala-chana-kebab.jpg"},
                    {"1051","https://pelrotra.com/imgpst/featured/masala-achaar.jpg"},
                    {"1056","https://pelrotra.com/imgpst/featured/Chawal-ke -vade.JPG"},
                    {"1057","https://pelrotra.com/imgpst/featured/aloo-vada.jpg"},
                    {"1121","https://pelrotra.com/imgpst/featured/readymix-gulab-jamun-recipes.jpg"},
                    {"1160","https://pelrotra.com/images/honey-oats-cookies-recipes.jpg"},
                    {"1167","https://pelrotra.com/imgpst/featured/tandoori-momos.JPG"},
                    {"1191","https://pelrotra.com/imgpst/featured/vrat-neer-dosa-recipes.jpg"},
                    {"1210","https://pelrotra.com/images/chocolate_bark-recipe.jpg"},
                    {"1227","https://pelrotra.com/imgpst/featured/raw-banana-poori-recipes.jpg"},
                    {"1279","https://pelrotra.com/imgpst/featured/Tips-tricks-samosa .jpg"},
                    {"1323","https://pelrotra.com/imgpst/featured/soya-chaap-lifafa.JPG"},
                    {"1366","https://pelrotra.com/imgpst/featured/Moong-Dal-pakode.jpg"},
                    {"1375","https://pelrotra.com/imgpst/featured/Veg-moong-dal-idli.JPG"},
                    {"1386","https://pelrotra.com/imgpst/featured/Churma-Gujiy .JPG"},
                    {"1410","https://pelrotra.com/images/farali-dryfruit-namkeen.jpg"},
                    {"1585","https://pelrotra.com/imgpst/featured/makka-dal-bati-recipes.jpg"},
                    {"1627","https://pelrotra.com/imgpst/featured/frozen-aloo-tikk-recipei.jpg"},
                    {"1723","https://pelrotra.com/imgpst/featured/Mayonnise-Products.JPG"},
                    {"1781","https://pelrotra.com/imgpst/featured/daliya-upama-recipes.jpg"},
                    {"1870","https://pelrotra.com/images/Corn Meal Muffin.jpg"},
                    {"1996","https://pelrotra.com/imgpst/featured/Aloo-Bonda-Recipes.jpg"},
                    {"2090","https://pelrotra.com/imgpst/featured/choco_gulab_jamun.JPG"},
                    {"2091","https://pelrotra.com/imgpst/featured/Suji-Mathri.jpg"},
                    {"2207","https://pelrotra.com/imgpst/featured/Veg-fry-recipe.JPG"},
                    {"2244","https://pelrotra.com/images/rabdi-kheer-recipe.jpg"},
                    {"2268","https://pelrotra.com/imgpst/featured/curry-stuffed-dum-aloo.JPG"},
                    {"2276","https://pelrotra.com/images/tricolor-sandwich-dhokla.jpg"},
                    {"2483","https://pelrotra.com/imgpst/featured/dal-kebab.JPG"},
                    {"2524","https://pelrotra.com/imgpst/featured/aloo-dum-biryani.jpg"},
                    {"2541","https://pelrotra.com/images/red-sauce-pasta-recipes.jpg"},
                    {"2568","https://pelrotra.com/images/conrmeal-upma-recipe.jpg"},
                    {"2628","https://pelrotra.com/imgpst/featured/malai-poori-recipe.JPG"},
                    {"2709","https://pelrotra.com/images/bread-dahi-vada.jpg"},
                    {"2738","https://pelrotra.com/imgpst/featured/tandoori-momos.JPG"},
                    {"2746","https://pelrotra.com/imgpst/featured/batter-idli-toast.jpg"},
                    {"2753","https://pelrotra.com/imgpst/featured/lauki-burfi-recipes.jpg"},
                    {"3606","https://pelrotra.com/imgpst/featured/mango-mint-smoothie.jpg"},
                    {"4186","https://pelrotra.com/images/baingan-bharta.jpg"},
                    {"4234","https://pelrotra.com/images/peanut_poha-pakora.jpg"},
                    {"4237","https://pelrotra.com/imgpst/featured/Vart-Ki-Thali.jpg"},
                    {"4242","https://pelrotra.com/images/makka-ki-pinni.jpg"},
                    {"4243","https://pelrotra.com/imgpst/featured/Til-mungfali-ladoo.JPG"},
                    {"4244","https://pelrotra.com/images/banana-pan-cake.jpg"},
                    {"4245","https://pelrotra.com/images/rava_Uttapam.jpg"},
                    {"4246","https://pelrotra.com/images/pizza-sauce.jpg"},
                    {"4247","https://pelrotra.com/images/golden-drink.jpg"},
                    {"4248","https://pelrotra.com/imgpst/featured/Suji-Mathri.jpg"},
                    {"4250","https://pelrotra.com/imgpst/featured/bhatura-with-soda-water.jpg"},
                    {"4252","https://pelrotra.com/imgpst/featured/roomali-roti-recipe.jpg"},
                    {"4253","https://pelrotra.com/imgpst/featured/methi-paratha-spicy.jpg"},
                    {"4254","https://pelrotra.com/images/chanar-jilipi.jpg"},
                    {"4256","https://pelrotra.com/imgpst/featured/besan-ladoo.jpg"},
                    {"4257","https://pelrotra.com/images/mawa-stuffed-balushahi.jpg"},
                    {"4258","https://pelrotra.com/imgpst/featured/veg-masala-khichdi.png"},
        };


        /// <summary>
        /// Nested inside CategoryModel, so outside code names it CategoryModel.CategoryName unless
        /// it imports the type with using static, as this file does. Its underlying type is int,
        /// and each member without an explicit value takes the previous value plus one.
        /// </summary>
        public enum CategoryName
        {
            /// <summary>
            /// The explicit 1 moves numbering off zero, so default(CategoryName) is 0 and has no
            /// name.
            /// </summary>
            Roti = 1,
            /// <summary>
            /// The explicit 2 equals what implicit numbering would give after 1.
            /// </summary>
            Sabzi = 2,
            /// <summary>
            /// Implicitly 3, following Sabzi = 2; inserting a member above it would shift this
            /// value and every later one.
            /// </summary>
            Vegetable,
            /// <summary>
            /// Implicitly 4, one more than Vegetable.
            /// </summary>
            NonVegetarian,
            /// <summary>
            /// Implicitly 5; (CategoryName)5 returns this member, and its ToString gives
            /// "Vegetarian".
            /// </summary>
            Vegetarian,
        }
    }
}
