/*
 * Holds one active set of localized texts as a process-wide instance, loads it from an XML content
 * file named after a language, and answers text lookups by key. Lookups go through Get, which
 * checks the active language's map, then a static English map, and finally logs the key and
 * returns it unchanged. Every text found in a map is uppercased and has its #0 to #9 placeholders
 * filled from the arguments. SetLanguage, LoadFallbackLanguage and the lazy instance getter all go
 * through SetInternalInstance, which also registers the object with the UI library's Localization,
 * so UI code resolves texts through GetText. SaveToXml and LoadFromXml write and read the
 * key/translation list, and the nested Tests class builds the English table in code and saves it.
 */
using System;
using System.Collections.Generic;
using Delta.ContentSystem.Xml;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using static Soulcraft.Setup;

namespace Soulcraft.I18n
{
    /// <summary>
    /// Implements both interfaces on one object. The XML pair (SaveToXml/LoadFromXml) moves the
    /// string map to and from a file. The localization side (GetText and the identifier methods) is
    /// what the UI library calls once SetInternalInstance has registered the instance.
    /// </summary>
    public class Language : IXmlSavable, ILocalization
    {
        /// <summary>
        /// Version number handed to XmlInfo when saving. Loading uses the XmlInfo built from the
        /// file data and does not compare against this value here.
        /// </summary>
        public const int XmlVersion = 1;

        #region Singleton

        /// <summary>
        /// Backing field for the active language. It stays null until the first SetLanguage,
        /// LoadFallbackLanguage or read of instance. Replacing it drops the old object together
        /// with its stringMap, while fallbackStringMap, being static, is kept across the swap.
        /// </summary>
        private static Language internalInstance = null;

        /// <summary>
        /// Lazy accessor used by every static lookup. When nothing has been set yet, it builds an
        /// English instance, which loads its content file and registers with the UI Localization in
        /// the process. The first Get call can therefore trigger file loading.
        /// </summary>
        private static Language instance { get { if (internalInstance == null) { SetInternalInstance(new Language("English")); } return internalInstance; } }

        #endregion Singleton


        /// <summary>
        /// Name of the root node written by SaveCurrentLanguage. LoadCurrentLanguage does not look
        /// for it by name; it asks the loaded data for a Language child, the node SaveToXml creates
        /// under this root.
        /// </summary>
        private const string LanguageFileKeyword = "LanguageFile";
        /// <summary>
        /// Name of the node holding one language's data. Both the save path (info.SaveToXml) and
        /// the load path (GetChild) use it, so changing it stops files written under the old name
        /// from loading.
        /// </summary>
        private const string LanguageKeyword = "Language";
        /// <summary>
        /// Name of the list node under the Language node that stores all key/translation pairs.
        /// ListToXml and ListFromXml must use the same name, or a saved list reads back as missing.
        /// </summary>
        private const string TranslationListKeyword = "TranslationList";

        /// <summary>
        /// Identifier given to the loading constructor, e.g. English. It forms the content name
        /// lang_English, and SetLanguage compares against it to skip reloading the same language.
        /// LoadFromXml uses it to decide whether entries also go into the fallback map. It is never
        /// written to the XML, so a file's language is known only from the content name it was
        /// requested under.
        /// </summary>
        private string currentLanguage = null;

        /// <summary>
        /// Per-instance map from key to raw translation, as read from the file or added by the
        /// Tests generator. Values keep their original case here; uppercasing happens at lookup
        /// time in Get.
        /// </summary>
        private Dictionary<string, string> stringMap;
        /// <summary>
        /// English map shared by all instances. Get uses it when the active map lacks a key or
        /// holds an empty text. The first LoadFromXml call creates it, and only that same call can
        /// fill it, and only when that instance's identifier equals the text of
        /// DefaultLanguages.English. Otherwise it stays empty, and later loads never add to it.
        /// </summary>
        private static Dictionary<string, string> fallbackStringMap;

        /// <summary>
        /// Builds an instance with an empty map and no language, and loads nothing. The loading
        /// constructor chains to it, and Tests.GenerateEnglishTranslation calls it directly to fill
        /// the map by hand.
        /// </summary>
        private Language()
        {
            // Created before any load so LoadFromXml and the Tests code have a map to add to. If
            // no file is found, it stays empty and every lookup falls through to the fallback map.
            this.stringMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Stores the identifier and loads its file at once, so creating the object is the load.
        /// The static methods hand the new object to SetInternalInstance only after this
        /// constructor has returned, so a half-filled map is never active.
        /// </summary>
        private Language(string languageIdentifier)
            : this()
        {
            // Must be set before LoadCurrentLanguage, which builds the content name from it and
            // whose LoadFromXml call reads it when deciding about the fallback map.
            this.currentLanguage = languageIdentifier;
            this.LoadCurrentLanguage();
        }

        #region Save/Load language files

        /// <summary>
        /// Reads lang_&lt;identifier&gt; through XmlContent and fills stringMap. Missing data or a
        /// missing Language node is not treated as an error. The method returns quietly and the
        /// instance keeps an empty map, so every lookup then goes to the fallback map or returns
        /// the key.
        /// </summary>
        private void LoadCurrentLanguage()
        {
            // For identifier English the content name is lang_English. A null identifier gives
            // just lang_, because string concatenation treats null as empty.
            XmlContent xmlContent = new XmlContent("lang_" + this.currentLanguage);

            if (xmlContent.XmlData != null)
            {
                // Wraps the loaded data. The same XmlInfo is passed into LoadFromXml for
                // ListFromXml and is then told LoadSaveFinished, so one object spans the whole
                // read.
                XmlInfo xmlInfo = new XmlInfo(xmlContent.XmlData);

                // Looks for the Language node among the children of the loaded data; a missing
                // node is handled by the null check below.
                XmlNode node = xmlContent.XmlData.GetChild(LanguageKeyword, false);

                // Data without a Language node loads nothing, and LoadSaveFinished is then not
                // called at all.
                if (node != null)
                {
                    // Fills stringMap, and possibly the static fallback map, from the
                    // TranslationList under this node.
                    this.LoadFromXml(node, xmlInfo);

                    // Called once, after the whole list has been read; SaveCurrentLanguage uses
                    // the same order on the save side.
                    xmlInfo.LoadSaveFinished();
                }
            }
        }

        /// <summary>
        /// Writes this instance's map to filename as a LanguageFile root containing the Language
        /// node and its TranslationList. currentLanguage is not stored in the file. When the data
        /// is loaded again, its language is known only from the content name
        /// lang_&lt;identifier&gt; it is requested under.
        /// </summary>
        public void SaveCurrentLanguage(string filename)
        {
            XmlNode rootNode = new XmlNode(LanguageFileKeyword, true);

            // Save-side XmlInfo carrying XmlVersion and LoadSaveMode.StaticMode. SaveToXml and the
            // ListToXml call inside it share this object, so both write with the same settings.
            XmlInfo xmlInfo = new XmlInfo(rootNode, XmlVersion, LoadSaveMode.StaticMode);
            // Adds the Language subtree under rootNode. The returned node is not needed here,
            // because rootNode is what gets saved.
            this.SaveToXml(rootNode, xmlInfo);

            // Called after SaveToXml has built the whole subtree and before the tree goes to disk,
            // the same order the load side uses.
            xmlInfo.LoadSaveFinished();

            // Writes the full tree, root included, to the given path. Nothing here catches a
            // failing write.
            rootNode.Save(filename);
        }

        #region ILanguage

        /// <summary>
        /// Instance entry point that ignores which object it is called on. It changes the
        /// process-wide language and may replace this very object as the active instance.
        /// </summary>
        public void SetLanguageByIdentifer(string languageIdentifier)
        {
            SetLanguage(languageIdentifier);
        }

        /// <summary>
        /// Switches the active language. A different identifier builds, loads and registers a new
        /// instance. The same identifier as the active one does nothing, so calling it repeatedly
        /// with English does not reread the file. The comparison is ordinal and case-sensitive:
        /// english and English count as different, and the first would load lang_english.
        /// </summary>
        public static void SetLanguage(string languageIdentifier)
        {
            // Checked on the field rather than through instance, so in the unset state the
            // requested language loads directly, without an English instance being built first.
            if (internalInstance == null)
            {
                // First switch: the requested language becomes active, and its load is the first
                // LoadFromXml call, so it is the one that decides the fallback map's contents.
                SetInternalInstance(new Language(languageIdentifier));
            }
            else if (instance.currentLanguage != languageIdentifier)
            {
                // Reached only when an instance exists and its identifier differs. The old
                // instance is discarded while the static fallback map stays as it was.
                SetInternalInstance(new Language(languageIdentifier));
            }
        }

        /// <summary>
        /// Always builds and loads a fresh English instance, even when English is already active,
        /// unlike SetLanguage, which skips a reload for the same identifier.
        /// </summary>
        public static void LoadFallbackLanguage()
        {
            // Replaces the active instance unconditionally; the new object rereads lang_English
            // from content.
            SetInternalInstance(new Language("English"));
        }

        /// <summary>
        /// The only place that changes the active instance. It keeps the static field and the UI
        /// library's Localization.Instance pointing at the same object, so static Get and UI calls
        /// through GetText read the same texts.
        /// </summary>
        private static void SetInternalInstance(Language lang)
        {
            internalInstance = lang;

            // Registers the object with the UI library, so that library's text requests reach
            // GetText on this instance.
            Delta.UserInterface.I18n.Localization.Instance = lang;
        }

        #endregion
        #endregion

        #region Localization

        /// <summary>
        /// Instance method for callers that hold the object. It ignores this and calls the static
        /// Get, which reads the active instance. Both give the same result because
        /// SetInternalInstance sets both references together.
        /// </summary>
        public string GetText(string identifier, params string[] args)
        {
            // Passing true means a leading # has no special meaning: the whole string, # included,
            // is used as the key.
            return Get(identifier, true, args);
        }

        /// <summary>
        /// Shortcut that treats the first argument as a key. For example, Get(key, "100") looks the
        /// key up and puts 100 in place of #0 in the found text.
        /// </summary>
        public static string Get(string identifier, params string[] args)
        {
            // The same call GetText makes, for code that has no reference to the object.
            return Get(identifier, true, args);
        }

        /// <summary>
        /// Resolves one text. With isIdentifier false, the string is shown as given unless it
        /// starts with #, in which case the rest is used as a key. A key is looked up in the active
        /// map, then in the static English map. If neither has a usable text, the key is logged and
        /// returned unchanged. Found texts are uppercased, have \N turned back into \n, and get #0
        /// to #9 filled from args.
        /// </summary>
        public static string Get(string identifier, bool isIdentifier, params string[] args)
        {
            if (!isIdentifier)
            {// directly add text
                // The Length check keeps an empty string from being indexed past its end. An empty
                // literal goes to the else branch and comes back empty.
                if (identifier.Length >= 1 && identifier[0] == '#')
                {// skip '#' char at start and proceed with normal identifier interpretation 
                    // Example: #abc becomes abc and is then looked up as a key. A lone # becomes
                    // an empty key, which is normally not found, so it is logged and an empty
                    // string is returned.
                    identifier = identifier.Substring(1, identifier.Length - 1);
                }
                else
                {// not identifier => displayed normal shown string
                    // Literal text comes back with its placeholders filled but is not uppercased,
                    // unlike texts taken from the maps.
                    return ApplyTextArguments(identifier, args);
                }
            }

            string text;

            // Reads through instance, which creates and loads an English instance if none is
            // active yet.
            if (instance.stringMap.TryGetValue(identifier, out text))
            {
                // All output from a map is uppercase, whatever case the file uses. ToUpper without
                // arguments follows the current culture's casing rules.
                text = text.ToUpper();

                // An empty translation counts as missing. Instead of returning an empty string,
                // control skips to the fallback map.
                if (text.Length > 0)
                {
                    // The file stores a line break as the two characters backslash and n. ToUpper
                    // turned them into backslash N, and this step puts the lowercase n back.
                    // Example: Line\none becomes LINE\NONE after ToUpper and LINE\nONE after this
                    // step. A \N written as such in the file is changed the same way.
                    text = text.Replace(@"\N", @"\n");
                    // Arguments are inserted after uppercasing, so they keep their own case. For
                    // example, a stored text Gold #0 with argument 100 returns GOLD 100.
                    return ApplyTextArguments(text, args);
                }
            }

            // Fallback for keys that are missing or empty in the active map. The null check covers
            // the time before any LoadFromXml call has created the map. Unlike the first branch,
            // an empty fallback text is returned as an empty string rather than skipped.
            if (fallbackStringMap != null && fallbackStringMap.TryGetValue(identifier, out text))
            {
                // Same uppercase, \N and argument steps as the active-map branch, in the same
                // order, so texts from either map come out formatted alike.
                text = text.ToUpper();
                text = text.Replace(@"\N", @"\n");
                return ApplyTextArguments(text, args);
            }

            // Reached only when neither map has a usable text; the log line names the key, so
            // missing translations show up in the log.
            Log.Info("Localization Id \"" + identifier + "\" not found in loca.");

            // Returns the key as given, so something is still displayed. No arguments are applied
            // on this path, so a #0 inside the key is shown as written.
            return identifier;
        }

        /// <summary>
        /// Replaces the placeholders #0 through #9 with args, in index order. Each pass works on
        /// the output of the previous one, so a value containing #1 that was put in for #0 is
        /// itself replaced in the next pass. #10 is not a placeholder of its own: the #1 pass turns
        /// it into args[1] followed by 0.
        /// </summary>
        private static string ApplyTextArguments(string text, params string[] args)
        {
            // A params call with no arguments passes an empty array, not null, so this branch only
            // handles callers that pass null explicitly.
            if (args == null)
            {
                return text;
            }
            else
            {
                // Uses at most 10 arguments. Extra ones are ignored, and with fewer arguments the
                // higher placeholders stay as written. Example: Countdown: #0 #1 #2 with 1, 2, 3
                // runs k = 0 to 2 and gives Countdown: 1 2 3.
                for (int i = Math.Min(10, args.Length), k = 0; k < i; k++)
                {
                    // Replace changes every occurrence, so a #0 used twice in the text gets the
                    // same value twice.
                    text = text.Replace(@"#" + k, args[k]);
                }
            }

            return text;
        }

        #region Setup


        /// <summary>
        /// Accepts a numeric identifier and discards it; the language is chosen only by string,
        /// through SetLanguage.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
        }

        /// <summary>
        /// Returns -1 whatever tellIfIdentifierNeeded is, so callers never get a numeric identifier
        /// from this class.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        #endregion

        #endregion

        #region Xml

        /// <summary>
        /// Writes the map under a Language node that info.SaveToXml creates as a child of
        /// parentNode. It then adds a TranslationList with one TranslationItem per entry, in the
        /// dictionary's enumeration order, and returns the Language node.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // The list is written under the node returned here, which is where LoadFromXml looks
            // when it is handed the Language node.
            XmlNode localNode = info.SaveToXml<Language>(parentNode, Language.LanguageKeyword, this);

            // The map is copied into TranslationItem objects because ListToXml takes a list of
            // items, not a dictionary.
            List<TranslationItem> translationList = new List<TranslationItem>();

            // Iterates over the keys and indexes back into the map. The map is not changed during
            // the loop, so the enumeration stays valid.
            foreach (string key in this.stringMap.Keys)
            {
                // Each TranslationItem pairs a key with its raw text. Stored values are written as
                // they are, without the uppercasing Get applies.
                translationList.Add(new TranslationItem(key, this.stringMap[key]));
            }

            // Uses the same list name that LoadFromXml reads with ListFromXml. An empty map writes
            // an empty list.
            info.ListToXml(localNode, TranslationListKeyword, translationList);

            // Returned so a caller can add further children to the Language node.
            return localNode;
        }

        /// <summary>
        /// Reads the TranslationList under node and adds each pair to this instance's map. On the
        /// first load, and only if this is English, it also copies each pair into the static
        /// fallback map. Dictionary.Add throws ArgumentException on a key repeated in the file,
        /// which stops the load with the entries read so far already added.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Items come back in file order, under the same list name that SaveToXml writes.
            IList<TranslationItem> translationList = info.ListFromXml<TranslationItem>(node, TranslationListKeyword);

            // Captured once, before the loop. Only the call that finds the static map missing may
            // fill it, so a later English load never adds to or replaces it.
            bool createFallback = fallbackStringMap == null;

            // it is done here, so that a file has been readed
            if (createFallback)
            {
                // From here on the map exists, so Get's null check passes for every later lookup,
                // even when the map stays empty.
                fallbackStringMap = new Dictionary<string, string>();
            }

            // On an English first load each pair lands in both maps, so the fallback map ends up
            // as a copy of that file's entries.
            foreach (TranslationItem item in translationList)
            {
                // Adds to the instance map; a repeated key in the file throws here.
                this.stringMap.Add(item.Key, item.Translation);

                // Compares the constructor's identifier with the text of DefaultLanguages.English.
                // An instance created as English by the lazy getter or by LoadFallbackLanguage
                // passes only if those two texts match exactly.
                if (this.currentLanguage == DefaultLanguages.English.ToString() && createFallback)
                {
                    // The shared map keeps the raw text; Get uppercases it when it is used.
                    fallbackStringMap.Add(item.Key, item.Translation);
                }
            }
        }

        #endregion

        /// <summary>
        /// Manual checks that print lookup results and build the English file in code. As a nested
        /// class it can call the private constructor and write the private fields of Language.
        /// </summary>
        public class Tests
        {
            /// <summary>
            /// Prints the results of both lookup modes after making English active. For the
            /// key-based lines, the output depends on the loaded lang_English data.
            /// </summary>
            public static void GetTextWithParamsTest()
            {
                // Makes English active, or does nothing if it already is, so the key-based lookups
                // below have a map to read.
                Language.SetLanguage("English");

                // Literal text with no leading #, so it prints You have 100 Gold, not uppercased.
                Console.WriteLine(Language.Get("You have #0 Gold", false, "100"));
                // Starts with #, so #0 is not treated as a placeholder here. The text becomes the
                // key 0 Gold; unless such a key exists, it is logged and 0 Gold is printed with no
                // argument applied.
                Console.WriteLine(Language.Get("#0 Gold", false, "100"));
                // Three placeholders and three arguments give Countdown: 1 2 3.
                Console.WriteLine(Language.Get("Countdown: #0 #1 #2", false, "1", "2", "3"));
                // Key lookup. If the loaded entry is the Play text defined below, it prints PLAY,
                // and the argument goes unused because that text has no #0.
                Console.WriteLine(Language.Get(LI.menu_play, "100"));
                // Same path as above; the 100 appears only if the loaded text contains #0.
                Console.WriteLine(Language.Get(LI.menu_singleplayer, "100"));
            }

            /// <summary>
            /// Builds the English table entirely in code and writes it out with
            /// SaveCurrentLanguage. Nothing is loaded from content and the fallback map is not
            /// touched. Every key must be unique: Dictionary.Add throws on a second entry for an LI
            /// value already added, which ends the method before anything is saved.
            /// </summary>
            public static void GenerateEnglishTranslation()
            {
                // The parameterless constructor skips loading, so the map starts empty and holds
                // only the entries added below.
                Language lang = new Language();

                // SaveToXml does not write currentLanguage, so this value does not reach the saved
                // file.
                lang.currentLanguage = "en";

                // Menu texts. Values are stored in normal case, and Get shows them uppercased, so
                // Exit appears as EXIT.
                lang.stringMap.Add(LI.menu_exit, "Exit");
                lang.stringMap.Add(LI.menu_create_account, "Create account");
                lang.stringMap.Add(LI.menu_level_selection, "Level selection");
                lang.stringMap.Add(LI.menu_settings, "Settings");
                lang.stringMap.Add(LI.menu_shop, "Shop");
                lang.stringMap.Add(LI.menu_inventory, "Inventory");
                lang.stringMap.Add(LI.menu_forge, "Forge");
                lang.stringMap.Add(LI.menu_gold, "Gold");
                lang.stringMap.Add(LI.menu_play, "Play");
                lang.stringMap.Add(LI.menu_close, "Close");
                lang.stringMap.Add(LI.menu_login, "Login");
                lang.stringMap.Add(LI.menu_continue, "Continue");
                lang.stringMap.Add(LI.menu_email, "E-Mail");
                lang.stringMap.Add(LI.menu_password, "Password");
                lang.stringMap.Add(LI.menu_password_confirm, "Confirm password");
                lang.stringMap.Add(LI.menu_remind_password, "Remember password");
                lang.stringMap.Add(LI.menu_create, "Create");
                lang.stringMap.Add(LI.menu_delete, "Delete");
                lang.stringMap.Add(LI.menu_accept_policy, "Accept terms, conditions and private policy");
                lang.stringMap.Add(LI.menu_create_character, "Create character");
                lang.stringMap.Add(LI.menu_select_character, "Select character");
                lang.stringMap.Add(LI.menu_name, "Name");
                lang.stringMap.Add(LI.menu_soul, "Soul");
                lang.stringMap.Add(LI.menu_souls, "Souls");
                lang.stringMap.Add(LI.menu_playtime, "Playtime");
                lang.stringMap.Add(LI.menu_tier, "Tier");
                lang.stringMap.Add(LI.menu_level, "Level");
                lang.stringMap.Add(LI.menu_chapter, "Chapter");
                lang.stringMap.Add(LI.menu_character_level, "Character level");
                lang.stringMap.Add(LI.menu_item_level, "Item level");
                lang.stringMap.Add(LI.menu_choose, "Choose");
                lang.stringMap.Add(LI.menu_refresh, "Refresh");
                lang.stringMap.Add(LI.menu_sell, "Sell");
                lang.stringMap.Add(LI.menu_back, "Back");
                lang.stringMap.Add(LI.menu_quipped, "Equipped");
                lang.stringMap.Add(LI.menu_quip, "Equip");
                lang.stringMap.Add(LI.menu_unquip, "Unequip");
                lang.stringMap.Add(LI.menu_new, "New");
                lang.stringMap.Add(LI.menu_buy, "Buy");
                lang.stringMap.Add(LI.menu_for, "for");
                lang.stringMap.Add(LI.menu_result, "Result");
                lang.stringMap.Add(LI.menu_info, "Info");
                lang.stringMap.Add(LI.menu_campaign, "Campaign");
                lang.stringMap.Add(LI.menu_experience, "Experience");
                lang.stringMap.Add(LI.menu_killed_enemies, "Killed enemies");
                lang.stringMap.Add(LI.menu_dps, "Damage per second");
                lang.stringMap.Add(LI.menu_item, "Item");
                lang.stringMap.Add(LI.menu_lost, "Lost");
                lang.stringMap.Add(LI.menu_won, "Won");
                lang.stringMap.Add(LI.menu_reward, "Reward");
                lang.stringMap.Add(LI.menu_noreward, "No reward");
                lang.stringMap.Add(LI.menu_ok, "OK");
                lang.stringMap.Add(LI.menu_potion, "Potion");
                // Added with the menu group under a different key prefix. Prefixes play no part in
                // lookup; only the exact LI value does.
                lang.stringMap.Add(LI.loading_touch_to_continue, "Touch to continue");
                lang.stringMap.Add(LI.menu_got_item, "You have already got an item for this level.");

                // Buff stat labels. buff_healthred and buff_health both map to Health; repeated
                // values are allowed, and only keys must differ.
                lang.stringMap.Add(LI.buff_chargetime, "Chargetime");
                lang.stringMap.Add(LI.buff_cooldown, "Cooldown");
                lang.stringMap.Add(LI.buff_manacost, "Manacost");
                lang.stringMap.Add(LI.buff_manainc, "Replenish mana");
                lang.stringMap.Add(LI.buff_manareg, "Mana reg");
                lang.stringMap.Add(LI.buff_manasteal, "Mana steal");
                lang.stringMap.Add(LI.buff_ofdamage, "of damage");
                lang.stringMap.Add(LI.buff_damage, "Damage");
                lang.stringMap.Add(LI.buff_healthinc, "Replenish health");
                lang.stringMap.Add(LI.buff_healthreg, "Health reg");
                lang.stringMap.Add(LI.buff_healthsteal, "Health steal");
                lang.stringMap.Add(LI.buff_movespeedinc, "Movement");
                lang.stringMap.Add(LI.buff_healthred, "Health");
                lang.stringMap.Add(LI.buff_stun, "Stunning");
                lang.stringMap.Add(LI.buff_health, "Health");
                lang.stringMap.Add(LI.buff_mana, "Mana");

                // map names
                // story
                lang.stringMap.Add(LI.mapname_welcome_to_heaven, "Welcome to Heaven");
                // Story maps: each has a name key and a matching _desc key holding its
                // description. The descriptions contain no # placeholders, so arguments passed
                // with them change nothing.
                lang.stringMap.Add(LI.mapname_welcome_to_heaven_desc, "Welcome to earth brave warrior. Learn how to use your basic movement and you weapon.");
                lang.stringMap.Add(LI.mapname_theater_of_venice, "Theater of Venice");
                lang.stringMap.Add(LI.mapname_theater_of_venice_desc, "Your wepon skill is strong but there is more to teach you. Learn how to use the power of the magic amulett.");
                lang.stringMap.Add(LI.mapname_tokyo_arena, "Tokyo Arena");
                lang.stringMap.Add(LI.mapname_tokyo_arena_desc, "Now it is time to learn the power of your boots. Your movement skill allows you to escape or do a quick ambushes.");
                lang.stringMap.Add(LI.mapname_into_the_jungle, "Into the Jungle");
                lang.stringMap.Add(LI.mapname_into_the_jungle_desc, "Complete your skill set and learn how to use your armour skill.");
                lang.stringMap.Add(LI.mapname_streets_of_sin, "Streets of Sin");
                lang.stringMap.Add(LI.mapname_streets_of_sin_desc, "This will be your biggest challenge so far. Attack the Demons on their ground and make use of the power of your skills.");
                lang.stringMap.Add(LI.mapname_pharaohs_tomb, "Pharaoh's Tomb");
                lang.stringMap.Add(LI.mapname_pharaohs_tomb_desc, "Our scouts discovered a powerful Demon Mage. Try to evade his devastating fireballs. Take care of him and you will receive better equipment.");
                lang.stringMap.Add(LI.mapname_ancient_arena, "Ancient Arena");
                lang.stringMap.Add(LI.mapname_ancient_arena_desc, "Toxic demons try to destroy our trophy from earth. Save the garden but don't step into the toxid acid. If they are aiminf at you you should step aside.");
                lang.stringMap.Add(LI.mapname_the_monastery, "The Monastery");
                lang.stringMap.Add(LI.mapname_the_monastery_desc, "With your new equipment from the shop the next mission should be easy. But keep an eye on the Ressourctor Demon. He will revive dead Demons.");
                lang.stringMap.Add(LI.mapname_highway_to_hell, "Highway to Hell");
                lang.stringMap.Add(LI.mapname_highway_to_hell_desc, "The Demons are using a highway to get their troops to earth. You need to stop them. Take care, our scouts have unvailed a devastating monster Demon, the Abomination.");
                lang.stringMap.Add(LI.mapname_invasion, "Invasion");
                lang.stringMap.Add(LI.mapname_invasion_desc, "At the end of this chapter an extemely evil creature is waiting for you: Use all your skills to defeat this giant Demon.");
                lang.stringMap.Add(LI.mapname_imperial_palace, "Imperial Palace");
                lang.stringMap.Add(LI.mapname_imperial_palace_desc, "The deadly Shadow Man has captured the Imperial Palace. We need to liberate this ancient place.");
                lang.stringMap.Add(LI.mapname_the_pantheon, "The Pantheon");
                lang.stringMap.Add(LI.mapname_the_pantheon_desc, "Rome is beatuful, but it is captured by nasty Demons. Watch out for these special Hellhounds. They will lower your Mana if they bite you.");
                lang.stringMap.Add(LI.mapname_piazza_navona, "Piazza Navona");
                lang.stringMap.Add(LI.mapname_piazza_navona_desc, "There is a new Demon in town: The Warlock is dangerous creature with a devastating posion projectile. Try to doge his attacks if you want to survive.");
                lang.stringMap.Add(LI.mapname_venician_canals, "Venician Canals");
                lang.stringMap.Add(LI.mapname_venician_canals_desc, "Venice is beeing attacked by the Demons. Use the Gold to improve your equipment and you will be victorious!");
                lang.stringMap.Add(LI.mapname_hells_gladiators, "Hell's Gladiators");
                lang.stringMap.Add(LI.mapname_hells_gladiators_desc, "To master this chapter you need to face the Berserker. The Berserker is a very strong demonic Fighter with a devastating attack.");
                lang.stringMap.Add(LI.mapname_temptation, "Temptation");
                lang.stringMap.Add(LI.mapname_temptation_desc, "The Angels went back in time to recreate the wonderful Hanging Gardens. This wonder was brought to heaven but unfortunately the Demons are using this as a portal to attack us on our ground. Punish them!");
                lang.stringMap.Add(LI.mapname_downtown_tokyo, "Downtown Tokyo");
                lang.stringMap.Add(LI.mapname_downtown_tokyo_desc, "Tokyo is under attack by the Demons. Use your Gold to forge your low level Items and increase your strength!");
                lang.stringMap.Add(LI.mapname_haunted_streets, "Haunted Streets");
                lang.stringMap.Add(LI.mapname_haunted_streets_desc, "The Demons tried to attack us on our holy ground. Now it's time for packback! Go to hell and take care of them.");
                lang.stringMap.Add(LI.mapname_last_stand, "Last Stand");
                lang.stringMap.Add(LI.mapname_last_stand_desc, "I can feel the Demons are getting weaker! Continue your attacks on their ground. I can feel our victory is close.");
                lang.stringMap.Add(LI.mapname_the_reckoning, "The Reckoning");
                lang.stringMap.Add(LI.mapname_the_reckoning_desc, "The time has come. Defeat this Demon general and we may win this war!");

                // randoms
                lang.stringMap.Add(LI.mapname_rand_grosse_freiheit, "Grosse Freiheit");
                // Random maps have one name and three description variants, desc1 to desc3, each
                // under its own key.
                lang.stringMap.Add(LI.mapname_rand_grosse_freiheit_desc1, "As we are saving the most beautiful parts of earth and the Demons try to copy this move. We can use this to our advantage and attack them on their ground. Go to the Grosse Freiheit and eliminate all Demons.");
                lang.stringMap.Add(LI.mapname_rand_grosse_freiheit_desc2, "This place is full of sins. I'm not really sorry the Demons have captured this place. But it gives us the opportunity to attack them on their turf.");
                lang.stringMap.Add(LI.mapname_rand_grosse_freiheit_desc3, "This famed street of sin was aquired by the Demons. Taking this place to Hell where it belongs opened up a rift between time and space. Use this portal to attack the Demons on their ground.");
                lang.stringMap.Add(LI.mapname_rand_reeperbahn, "Reeperbahn");
                lang.stringMap.Add(LI.mapname_rand_reeperbahn_desc1, "This is the famous Reeperbahn from Hamburg. Our scouts have located a demon army over there. Wipe them out!");
                lang.stringMap.Add(LI.mapname_rand_reeperbahn_desc2, "This place is already surrounded by demonic powers. The Demons want to make use of the sins and greed of this place. We should not allow them to get these powers.");
                lang.stringMap.Add(LI.mapname_rand_reeperbahn_desc3, "The Demos have captures the street of sins, the Reeperbahn from Hamburg. They won't us coming so catch them off guard and destroy this unholy place");
                lang.stringMap.Add(LI.mapname_rand_hamburg_hell, "Hamburg Hell");
                lang.stringMap.Add(LI.mapname_rand_hamburg_hell_desc1, "While we are capturing places of nobility and history the demons try to capture places of sin and greed. Hamburg is their next target. Stop them!");
                lang.stringMap.Add(LI.mapname_rand_hamburg_hell_desc2, "The demos are gathering a wounded in this evil place from Hamburg. Attack them before they fully recover.");
                lang.stringMap.Add(LI.mapname_rand_hamburg_hell_desc3, "Hamburg has been famous for lust and sins. And now this place was captured by the demons to use is as a training ground. Eliminate all Demons before they gain their full strenght.");
                lang.stringMap.Add(LI.mapname_rand_hanging_garden, "Hanging Garden");
                lang.stringMap.Add(LI.mapname_rand_hanging_garden_desc1, "We need more time to make use of the hidden powers of the Hanging Gardens. Eliminate the Demon army that that try to interfer our plans.");
                lang.stringMap.Add(LI.mapname_rand_hanging_garden_desc2, "The Demons have found this ancient place! More and more enemies are porting in. You need to help us!");
                lang.stringMap.Add(LI.mapname_rand_hanging_garden_desc3, "With our superior powers we were able to reconstruct the ancient wonder of the Hanging Gardens. Unfortunately this has opened up a rift in time and space and the Demons try to use it as a portal to attack us on our holy ground. You need to stop them!");
                lang.stringMap.Add(LI.mapname_rand_heavenly_gardens, "Heavenly Gardens");
                lang.stringMap.Add(LI.mapname_rand_heavenly_gardens_desc1, "Once humanity had some noble attitude and they built places like this to praise us. But times has changed...");
                lang.stringMap.Add(LI.mapname_rand_heavenly_gardens_desc2, "The Heavenly gardens are under heavy attacks! The demons will use this as a bridgehead to continue to attack us. Don't let this happen!");
                lang.stringMap.Add(LI.mapname_rand_heavenly_gardens_desc3, "The Heavenly gardens are a beautiful place and now belongs to the Angels. But some Demons were hidden in the buildings. Take them down!");
                lang.stringMap.Add(LI.mapname_rand_highway, "Highway");
                lang.stringMap.Add(LI.mapname_rand_highway_desc1, "The humans have already been defeated. The stupis Demons did all the dirty work for us. Now stop their reinforcement.");
                lang.stringMap.Add(LI.mapname_rand_highway_desc2, "Our scouts have located several demonic troops on that Highway. Attack them from their backs.");
                lang.stringMap.Add(LI.mapname_rand_highway_desc3, "The Demons have captured this highway and use it to bring their troops to the battlefield on earth. We need to stop their supply to win this war!");
                lang.stringMap.Add(LI.mapname_rand_hells_highway, "Hell's Highway");
                lang.stringMap.Add(LI.mapname_rand_hells_highway_desc1, "Wey the hell have the demons captures this lousy highway? But I really don't care as long as you eliminate them!");
                lang.stringMap.Add(LI.mapname_rand_hells_highway_desc2, "Very interesting. The demons have captured this highway to improve the supply of their troops. I think you should stop by and say hello...");
                lang.stringMap.Add(LI.mapname_rand_hells_highway_desc3, "We don't really know why the Demons have captured this rotton highways and brought it to their dimension. But we can leave the rift in time and space to attack them on their ground!");
                // Uses the same name text as the story map Imperial Palace, but under a separate
                // key, so the two entries are independent.
                lang.stringMap.Add(LI.mapname_rand_imperial_palace, "Imperial Palace");
                lang.stringMap.Add(LI.mapname_rand_imperial_palace_desc1, "A long time ago the humans built fantastic places like this. But this time is over. The humans became have threatened the balance so we needed to claim the apocalypse.");
                lang.stringMap.Add(LI.mapname_rand_imperial_palace_desc2, "Some Angel generals are using this palace to plan further attacks against the Demons. They need to be protected on all costs!");
                lang.stringMap.Add(LI.mapname_rand_imperial_palace_desc3, "The great council has decided to capture this ancient place full of history and spirit. Free the Imperial Palace from the demos so we can start the relocation process.");
                lang.stringMap.Add(LI.mapname_rand_tokyo_palace, "Tokyo Palace");
                lang.stringMap.Add(LI.mapname_rand_tokyo_palace_desc1, "Humans don't need this place anymore. We need to clear this palace from the Demons. Then we can prepare the transmission to Heaven.");
                lang.stringMap.Add(LI.mapname_rand_tokyo_palace_desc2, "This palace could be a perfect place for building up a base camp. But we need to wipe out the Demons around here.");
                lang.stringMap.Add(LI.mapname_rand_tokyo_palace_desc3, "The Demons have invaded the Tokyo Palace. It seems they are looking for an ancient relict. We need to stop them before they find something powerful that can turn the tides.");
                lang.stringMap.Add(LI.mapname_rand_kambodscha, "Kambodia");
                lang.stringMap.Add(LI.mapname_rand_kambodscha_desc1, "A Demon army is recovering deep in the Jungle. Find them and take care of them!");
                lang.stringMap.Add(LI.mapname_rand_kambodscha_desc2, "There are Demons waiting in the jungle to ambush us. Sneak in behind the lines and attack them from the back.");
                lang.stringMap.Add(LI.mapname_rand_kambodscha_desc3, "The ancient jungle of Cambodia keeps many secrets that can turn into a threat in the wrong hands. Thus we have taken this holy place to our realm. But now the demonic hordes try to steal this treasure. Wipe them out!");
                lang.stringMap.Add(LI.mapname_rand_heavenly_jungle, "Heavenly Jungle");
                lang.stringMap.Add(LI.mapname_rand_heavenly_jungle_desc1, "It might be a secret why the Great Concil captures this ordinary part of the jungle. But your purpose is not thinking, you should fight!");
                lang.stringMap.Add(LI.mapname_rand_heavenly_jungle_desc2, "This jungle might keep some secrets. Hence the Demos are lookinf for it, too. Stop them so we can start looking for it.");
                lang.stringMap.Add(LI.mapname_rand_heavenly_jungle_desc3, "The spirit of this jungle is strong. We need to find a ways to make use of this power. But the Demons try to interfer so wipe them out and sent them back to hell.");
                lang.stringMap.Add(LI.mapname_rand_pantheon, "Pantheon");
                lang.stringMap.Add(LI.mapname_rand_pantheon_desc1, "The Demons are heading to the Pantheon. The great council has decided to occupy this monument so someone needs to stop them.");
                lang.stringMap.Add(LI.mapname_rand_pantheon_desc2, "The age of the Humans has gone. But we like to save some relicts like the Pantheon in Rome. Help us to clear the Area.");
                lang.stringMap.Add(LI.mapname_rand_pantheon_desc3, "The streets around the Pantheon represent the nobility of the Roman empire. We cannot allow the Demons to step on this holy ground. Destroy them all and show no mercy.");
                lang.stringMap.Add(LI.mapname_rand_streets_of_rome, "Streets of Rome");
                lang.stringMap.Add(LI.mapname_rand_streets_of_rome_desc1, "Take a breath on human history when you walk the streets of Rome. And if you encounter a Demon, kill him!");
                lang.stringMap.Add(LI.mapname_rand_streets_of_rome_desc2, "We need your help! The streets of Rome are flooded by filthy Demons. Save our property!");
                lang.stringMap.Add(LI.mapname_rand_streets_of_rome_desc3, "Walk across the streets of Rome and breath the history. These streets saw lots of brave warriors. Will you be the next brave warrior?");
                lang.stringMap.Add(LI.mapname_rand_piazza_del_populo, "Piazza del Populo");
                lang.stringMap.Add(LI.mapname_rand_piazza_del_populo_desc1, "At the age of the Roman empire this was a place for the people. Now this place belongs to us. Don't let the Demons take a step on our ground.");
                lang.stringMap.Add(LI.mapname_rand_piazza_del_populo_desc2, "The great council has given direct order to save Rome from the Demons. This place represents the nobility of the Angels crafted by humans. And now it belongs to us!");
                lang.stringMap.Add(LI.mapname_rand_piazza_del_populo_desc3, "The Piazza del Populo is an ancient and sacred place of the Roman empire and it is flooded with soul energy of the Roman people. Wipe out the Demons so we can make use of these powers.");
                lang.stringMap.Add(LI.mapname_rand_heavenly_rome, "Heavenly Rome");
                lang.stringMap.Add(LI.mapname_rand_heavenly_rome_desc1, "Once we were proud of the human race. They created beautiful cities like this. Unfortunately the human kind get too powerful so we needed to claim the Apocalypse.");
                lang.stringMap.Add(LI.mapname_rand_heavenly_rome_desc2, "Don't let yourself deflect by the beauty of this place. Dozens of Demons are porting to here. This will be a tough fight!");
                lang.stringMap.Add(LI.mapname_rand_heavenly_rome_desc3, "The transmission of this ancient Roman place was successful. It's ancient soul powers could be a silver bullet to win this war so stop all Demons that try to interfer our plan.");
                lang.stringMap.Add(LI.mapname_rand_ancient_rome, "Ancient Rome");
                lang.stringMap.Add(LI.mapname_rand_ancient_rome_desc1, "Our Rome is under attack by the Demons. Banish them from these place!");
                lang.stringMap.Add(LI.mapname_rand_ancient_rome_desc2, "Take a short breath and enjoy the spirit of Rome. But watch out, the Demons are heading your way. Good luck, soldier!");
                lang.stringMap.Add(LI.mapname_rand_ancient_rome_desc3, "The ancient Rome is full of pride and spirit. Therefore we took this place to heaven. It is not worth to stay with the unholy humans of today.");
                lang.stringMap.Add(LI.mapname_rand_potala_palace, "Potala Palace");
                lang.stringMap.Add(LI.mapname_rand_potala_palace_desc1, "The Humans have managed to built a palace on top of the mountains. It energy should be strong so this Palace needs to be defended!");
                lang.stringMap.Add(LI.mapname_rand_potala_palace_desc2, "No matter what religion is responsible for that beautiful palace, the Humans built it to praise us! So clear it from any Demons.");
                lang.stringMap.Add(LI.mapname_rand_potala_palace_desc3, "The Potala Palace lies on top of the world. Is has special spirits that we try to make use of. So stop all Demons that are coming close to the palace.");
                lang.stringMap.Add(LI.mapname_rand_himalaya_temple, "Himalaya Temple");
                lang.stringMap.Add(LI.mapname_rand_himalaya_temple_desc1, "There is a long and narrow path that leads to this temple. Try to master this spiritual path.");
                lang.stringMap.Add(LI.mapname_rand_himalaya_temple_desc2, "Climb up to the Himalaya Temple and defend it from the Demons. Good luck, son!");
                lang.stringMap.Add(LI.mapname_rand_himalaya_temple_desc3, "There is a long narrow path thats leads to the most sacred palace of the Himalaya. Be careful of the invading Demons.");
                lang.stringMap.Add(LI.mapname_rand_pyramid_dungeon, "Pyramid Dungeon");
                lang.stringMap.Add(LI.mapname_rand_pyramid_dungeon_desc1, "Ancient egypt was a an impressive place. Unfortunaltely these times are gone, humanity got too powerful so that we needed to destroy them.");
                lang.stringMap.Add(LI.mapname_rand_pyramid_dungeon_desc2, "Can you unveil the secrets of the Pyramid Dungeon? But be careful, the Demons are looking for that secret, too.");
                // This text uses a typographic apostrophe rather than '. It is stored and
                // uppercased like any other character.
                lang.stringMap.Add(LI.mapname_rand_pyramid_dungeon_desc3, "This pyramid imprisons thousands of souls of the workers and the Pharao. These souls may give us a huge advantage in the war between Angels and Demons. Collect these souls and gain their power. But don’t get lost in the maze.");
                lang.stringMap.Add(LI.mapname_rand_the_catacombs, "The Catacombs");
                lang.stringMap.Add(LI.mapname_rand_the_catacombs_desc1, "Don't get lost in the catacombs. You might meet some demons on your way.");
                lang.stringMap.Add(LI.mapname_rand_the_catacombs_desc2, "These catacombs are very dangerous. The Demon army tries to use it's powers to enlarge their troops.");
                lang.stringMap.Add(LI.mapname_rand_the_catacombs_desc3, "Down in the Catacombs the spirit of the Pharao is still alive. This soulpower will help us in the war with the Humans and Demons. Don't let the Demons capture the Pharao's soul.");
                lang.stringMap.Add(LI.mapname_rand_egypt_dungeon, "Egypt Dungeon");
                lang.stringMap.Add(LI.mapname_rand_egypt_dungeon_desc1, "Egypt was once the center of the human culture. They built the pyramids to praise us. This was long ago before we needed to start this war.");
                lang.stringMap.Add(LI.mapname_rand_egypt_dungeon_desc2, "The Demons are using this Dungeon the gather their troops. We need to stop them before they are back to full strength.");
                lang.stringMap.Add(LI.mapname_rand_egypt_dungeon_desc3, "Egypt is an ancient land full of secrets. Every pyramid keeps it's on special secret. Try to unleash the secret of this ancient dungeon.");
                lang.stringMap.Add(LI.mapname_rand_soccer_stadium, "Soccer Stadium");
                lang.stringMap.Add(LI.mapname_rand_soccer_stadium_desc1, "It is quite a big secret why the humans are fascinated by Soccer. But they filled this place with lots of Spirit. Don't let it fall into the wrong hands.");
                lang.stringMap.Add(LI.mapname_rand_soccer_stadium_desc2, "The Demons ported this Soccer Stadium to hell. They try to extract it's powers. We can't accept that.");
                lang.stringMap.Add(LI.mapname_rand_soccer_stadium_desc3, "The Demos have captured this soccer stadium. This was a quite clever move of the stupid Demon cause this Stadium contains lots of soul energy. Don't let them get this!");
                lang.stringMap.Add(LI.mapname_rand_st_pauli, "St. Pauli");
                lang.stringMap.Add(LI.mapname_rand_st_pauli_desc1, "This is quite a small and lousy stadium. But if the Demons want it, we want it, too!");
                lang.stringMap.Add(LI.mapname_rand_st_pauli_desc2, "The fans of this stadium were one of a kind. And now the demos try to extract the spiritual energy of this arena. This is not acceptable!");
                lang.stringMap.Add(LI.mapname_rand_st_pauli_desc3, "Once thousands of enthusiastic humans celebrated soccer games in this stadium in St. Pauli, Hamburg. Lots of ther spiritual energy is still there so defend it for the Demons.");
                lang.stringMap.Add(LI.mapname_rand_sybuya_crossing, "Sybuya Crossing");
                lang.stringMap.Add(LI.mapname_rand_sybuya_crossing_desc1, "The Demons are really stupid. They though we had a pact, but we just let them do the dirty work for us. Now the demons have eliminated the Humans it is time to finish off the Demons.");
                lang.stringMap.Add(LI.mapname_rand_sybuya_crossing_desc2, "Once these treets were flooded by humans. Now this place is contaminated by Demons. Wipe them out!");
                lang.stringMap.Add(LI.mapname_rand_sybuya_crossing_desc3, "This crossing was heavily crowded before the war between Humans, Demons and Angels destroyed this place. This place could still hold lots of Soul energy so don't let of fall to the Demons.");
                lang.stringMap.Add(LI.mapname_rand_tokyo, "Tokyo");
                lang.stringMap.Add(LI.mapname_rand_tokyo_desc1, "Our scouts have located a Demon army on it's way to Shybuya. Find out what they are looking for.");
                lang.stringMap.Add(LI.mapname_rand_tokyo_desc2, "It seems the Demons are attracted by the energy of this place. The spirit of the human crowds is still here. You know what this means. Stop the Demons!");
                lang.stringMap.Add(LI.mapname_rand_tokyo_desc3, "Tokyo was one of the most populated human cities. We need to ensure it is under our command. There could be lots of Soul Energy left.");
                lang.stringMap.Add(LI.mapname_rand_venice_bridges, "Venice Bridges");
                lang.stringMap.Add(LI.mapname_rand_venice_bridges_desc1, "Before we started to attack the Demon army we gathered our troops in Venice. Most of our troops left but the Demons are looking for revenge.");
                lang.stringMap.Add(LI.mapname_rand_venice_bridges_desc2, "This was a good place to hide. The Demons didn't had a clou. Now they are longing to destroy this place. But I like it so please take care.");
                lang.stringMap.Add(LI.mapname_rand_venice_bridges_desc3, "What a stupid human idea to built a city on the water. Sooner or later this will all be buried by the sea. So let's capture Venice to save it from destruction.");
                lang.stringMap.Add(LI.mapname_rand_heavenly_venice, "Heavenly Venice");
                lang.stringMap.Add(LI.mapname_rand_heavenly_venice_desc1, "The great council is thinking of bringing this place to Heaven as a sing of our supremacy. Unfortunately the filthy Demons try to interfer.");
                lang.stringMap.Add(LI.mapname_rand_heavenly_venice_desc2, "Is't this place beatiful? It would be even more beautiful without any Demons. You know what to do.");
                lang.stringMap.Add(LI.mapname_rand_heavenly_venice_desc3, "Don't get lost in the beauty of Venice. There are plenty of Demons we need to be eliminated to free this amazing place.");
                lang.stringMap.Add(LI.mapname_rand_ancient_venice, "Ancient Venice");
                lang.stringMap.Add(LI.mapname_rand_ancient_venice_desc1, "Don't get lost in the Venician labyrinth. But you might find some Demons that took the wrong way. Please help em.");
                lang.stringMap.Add(LI.mapname_rand_ancient_venice_desc2, "All the beauty once created by Humans now belong to us. So please clear this wonderful place from all Demons.");
                lang.stringMap.Add(LI.mapname_rand_ancient_venice_desc3, "The humans are gone now but they really created this fascinating Venice. Clear out all Demons so we can prepare the transmission to Heaven.");
                lang.stringMap.Add(LI.mapname_rand_venice_streets, "Venice Streets");
                // The trailing space inside the text is kept, because Get does not trim.
                lang.stringMap.Add(LI.mapname_rand_venice_streets_desc1, "The streets of Venice is a magical place. But fascinating places even attact stupid Demons. Don't let them in. ");
                lang.stringMap.Add(LI.mapname_rand_venice_streets_desc2, "This was once one of our headquartes as the was has started. Now the demons are looking for a silver bullet. Eliminate them before they find anything of use.");
                lang.stringMap.Add(LI.mapname_rand_venice_streets_desc3, "Don’t be distracted by the beauty of Venice. The Demons have captured this place and will send it to hell. You are the only one that can stop them. Venice deserves a better fate: Soon it will belong to us!");
                lang.stringMap.Add(LI.mapname_rand_venice_theatre, "Venice Theatre");
                lang.stringMap.Add(LI.mapname_rand_venice_theatre_desc1, "You have already had a long journey. But your journey isn't over if there is still a Demon alive!");
                lang.stringMap.Add(LI.mapname_rand_venice_theatre_desc2, "Welcome to wonderful Venice! What happens? The Demons are attacking us from all sides. We need to fight!");
                lang.stringMap.Add(LI.mapname_rand_venice_theatre_desc3, "We know that some leathal Demons are hiding in the Venican Theatre. But we exposed them so a brave warrior will liberate this place, soon.");
                lang.stringMap.Add(LI.mapname_rand_wall_street, "Wall Street");
                lang.stringMap.Add(LI.mapname_rand_wall_street_desc1, "This is the Wall Street. This place is full of greed and corruption. And the Demons try to make use of its evil powers. Stop them!");
                lang.stringMap.Add(LI.mapname_rand_wall_street_desc2, "The Demons have captured the Wall Street and ported it to hell where this evil place belongs. Use the open portal to destroy the Demons supply. Good luck, brave warrior!");
                lang.stringMap.Add(LI.mapname_rand_wall_street_desc3, "The Wall Street is an evil place with tons evil powers. If they manage to harvest these powers their forces might become invincible. Destroy this place! Faliure is not an option!");
                lang.stringMap.Add(LI.mapname_rand_new_york, "New York");
                lang.stringMap.Add(LI.mapname_rand_new_york_desc1, "Welcome to New York, son. The Demons have conquered the financial district and you need to stop them. ");
                lang.stringMap.Add(LI.mapname_rand_new_york_desc2, "The Demons ported parts of New York to hell. I'm not quite sure why they captured this area. So it's your task to find out. Good luck!");
                lang.stringMap.Add(LI.mapname_rand_new_york_desc3, "There is another task for you: A Demon army is gathering in the Financial District. I think you should drop by and stop this party. Have fun!");

                #region Items

                // Six name variants per item type, var1 to var6. Several repeat a word, e.g. the
                // amulet's var2 and var6 are both Heirloom.
                lang.stringMap.Add(LI.item_sword_var1, "Sword");
                lang.stringMap.Add(LI.item_sword_var2, "Blade");
                lang.stringMap.Add(LI.item_sword_var3, "Broadsword");
                lang.stringMap.Add(LI.item_sword_var4, "Claymore");
                lang.stringMap.Add(LI.item_sword_var5, "Cleaver");
                lang.stringMap.Add(LI.item_sword_var6, "Edge");

                lang.stringMap.Add(LI.item_axe_var1, "Axe");
                lang.stringMap.Add(LI.item_axe_var2, "Battle Axe");
                lang.stringMap.Add(LI.item_axe_var3, "Chopper");
                lang.stringMap.Add(LI.item_axe_var4, "Slicer");
                lang.stringMap.Add(LI.item_axe_var5, "Bonebreaker");
                lang.stringMap.Add(LI.item_axe_var6, "Hatchet");

                lang.stringMap.Add(LI.item_hammer_var1, "Hammer");
                lang.stringMap.Add(LI.item_hammer_var2, "War Hammer");
                lang.stringMap.Add(LI.item_hammer_var3, "Maul");
                lang.stringMap.Add(LI.item_hammer_var4, "Smasher");
                lang.stringMap.Add(LI.item_hammer_var5, "Demolisher");
                lang.stringMap.Add(LI.item_hammer_var6, "Crusher");

                lang.stringMap.Add(LI.item_amulet_var1, "Amulet");
                lang.stringMap.Add(LI.item_amulet_var2, "Heirloom");
                lang.stringMap.Add(LI.item_amulet_var3, "Talisman");
                lang.stringMap.Add(LI.item_amulet_var4, "Pendant");
                lang.stringMap.Add(LI.item_amulet_var5, "Charm");
                lang.stringMap.Add(LI.item_amulet_var6, "Heirloom");

                lang.stringMap.Add(LI.item_boots_var1, "Boots");
                lang.stringMap.Add(LI.item_boots_var2, "Treads");
                lang.stringMap.Add(LI.item_boots_var3, "Shoes");
                lang.stringMap.Add(LI.item_boots_var4, "Sabatons");
                lang.stringMap.Add(LI.item_boots_var5, "Boots");
                lang.stringMap.Add(LI.item_boots_var6, "Shoes");

                lang.stringMap.Add(LI.item_armor_var1, "Armor");
                lang.stringMap.Add(LI.item_armor_var2, "Mail");
                lang.stringMap.Add(LI.item_armor_var3, "Plate");
                lang.stringMap.Add(LI.item_armor_var4, "Chestguard");
                lang.stringMap.Add(LI.item_armor_var5, "Armor");
                lang.stringMap.Add(LI.item_armor_var6, "Mail");

                lang.stringMap.Add(LI.item_hands_var1, "Gloves");
                lang.stringMap.Add(LI.item_hands_var2, "Gauntlets");
                lang.stringMap.Add(LI.item_hands_var3, "Grips");
                lang.stringMap.Add(LI.item_hands_var4, "Handguards");
                lang.stringMap.Add(LI.item_hands_var5, "Gloves");
                lang.stringMap.Add(LI.item_hands_var6, "Gauntlets");

                lang.stringMap.Add(LI.item_gem_var1, "Gem");
                lang.stringMap.Add(LI.item_gem_var2, "Crystal");
                lang.stringMap.Add(LI.item_gem_var3, "Jewel");
                lang.stringMap.Add(LI.item_gem_var4, "Gemstone");
                lang.stringMap.Add(LI.item_gem_var5, "Crystal");
                lang.stringMap.Add(LI.item_gem_var6, "Jewel");

                lang.stringMap.Add(LI.item_shinguqrds_var1, "Shin guards");
                lang.stringMap.Add(LI.item_shinguqrds_var2, "Greaves");
                lang.stringMap.Add(LI.item_shinguqrds_var3, "Legguards");
                lang.stringMap.Add(LI.item_shinguqrds_var4, "Legplates");
                lang.stringMap.Add(LI.item_shinguqrds_var5, "Greaves");
                lang.stringMap.Add(LI.item_shinguqrds_var6, "Legplates");

                lang.stringMap.Add(LI.item_helmet_var1, "Helmet");
                lang.stringMap.Add(LI.item_helmet_var2, "Crown");
                lang.stringMap.Add(LI.item_helmet_var3, "Helm");
                lang.stringMap.Add(LI.item_helmet_var4, "Helmet");
                lang.stringMap.Add(LI.item_helmet_var5, "Crown");
                lang.stringMap.Add(LI.item_helmet_var6, "Helm");

                // A single key with no variants; menu_potion above holds the same text under a
                // different key.
                lang.stringMap.Add(LI.item_potion, "Potion");

                #endregion

                #region Skills

                // Each skill gets four prefix keys and four suffix keys. Equal texts under
                // different numbers, such as prefix1 and prefix3 both being Glowing, are separate
                // entries.
                lang.stringMap.Add(LI.skill_firestrike_prefix1, "Glowing");
                lang.stringMap.Add(LI.skill_firestrike_prefix2, "The Screaming");
                lang.stringMap.Add(LI.skill_firestrike_prefix3, "Glowing");
                lang.stringMap.Add(LI.skill_firestrike_prefix4, "The Screaming");
                lang.stringMap.Add(LI.skill_firestrike_suffix1, "of Shock");
                lang.stringMap.Add(LI.skill_firestrike_suffix2, "of Screams");
                lang.stringMap.Add(LI.skill_firestrike_suffix3, "of Shock");
                lang.stringMap.Add(LI.skill_firestrike_suffix4, "of Screams");

                lang.stringMap.Add(LI.skill_superdash_prefix1, "Forceful");
                lang.stringMap.Add(LI.skill_superdash_prefix2, "Blasting");
                lang.stringMap.Add(LI.skill_superdash_prefix3, "Forceful");
                lang.stringMap.Add(LI.skill_superdash_prefix4, "Blasting");
                lang.stringMap.Add(LI.skill_superdash_suffix1, "of Power");
                lang.stringMap.Add(LI.skill_superdash_suffix2, "of Force");
                lang.stringMap.Add(LI.skill_superdash_suffix3, "of the Gladiator");
                lang.stringMap.Add(LI.skill_superdash_suffix4, "of Power");

                lang.stringMap.Add(LI.skill_heroicslash_prefix1, "Legendary");
                lang.stringMap.Add(LI.skill_heroicslash_prefix2, "Righteous");
                lang.stringMap.Add(LI.skill_heroicslash_prefix3, "Legendary");
                lang.stringMap.Add(LI.skill_heroicslash_prefix4, "Righteous");
                lang.stringMap.Add(LI.skill_heroicslash_suffix1, "of Vigour");
                lang.stringMap.Add(LI.skill_heroicslash_suffix2, "of Legends");
                lang.stringMap.Add(LI.skill_heroicslash_suffix3, "of Vigour");
                lang.stringMap.Add(LI.skill_heroicslash_suffix4, "of Legends");

                lang.stringMap.Add(LI.skill_circlestrike_prefix1, "Sweeping");
                lang.stringMap.Add(LI.skill_circlestrike_prefix2, "Tornado");
                lang.stringMap.Add(LI.skill_circlestrike_prefix3, "Sweeping");
                lang.stringMap.Add(LI.skill_circlestrike_prefix4, "Tornado");
                // All four suffixes of this skill share one text.
                lang.stringMap.Add(LI.skill_circlestrike_suffix1, "of the Wind");
                lang.stringMap.Add(LI.skill_circlestrike_suffix2, "of the Wind");
                lang.stringMap.Add(LI.skill_circlestrike_suffix3, "of the Wind");
                lang.stringMap.Add(LI.skill_circlestrike_suffix4, "of the Wind");

                lang.stringMap.Add(LI.skill_weaponthrow_prefix1, "Weighted");
                lang.stringMap.Add(LI.skill_weaponthrow_prefix2, "Whispering");
                lang.stringMap.Add(LI.skill_weaponthrow_prefix3, "The Flying");
                lang.stringMap.Add(LI.skill_weaponthrow_prefix4, "Weighted");
                lang.stringMap.Add(LI.skill_weaponthrow_suffix1, "of the Seeker");
                lang.stringMap.Add(LI.skill_weaponthrow_suffix2, "of the Seeker");
                lang.stringMap.Add(LI.skill_weaponthrow_suffix3, "of the Seeker");
                lang.stringMap.Add(LI.skill_weaponthrow_suffix4, "of the Seeker");

                lang.stringMap.Add(LI.skill_lineoffire_prefix1, "Blazing");
                lang.stringMap.Add(LI.skill_lineoffire_prefix2, "Inferno");
                lang.stringMap.Add(LI.skill_lineoffire_prefix3, "Fiery");
                lang.stringMap.Add(LI.skill_lineoffire_prefix4, "The Burning");
                lang.stringMap.Add(LI.skill_lineoffire_suffix1, "of Fire");
                lang.stringMap.Add(LI.skill_lineoffire_suffix2, "of Flames");
                lang.stringMap.Add(LI.skill_lineoffire_suffix3, "of Ashes");
                lang.stringMap.Add(LI.skill_lineoffire_suffix4, "of Fire");

                lang.stringMap.Add(LI.skill_rapture_prefix1, "Judgement");
                lang.stringMap.Add(LI.skill_rapture_prefix2, "Rapture");
                lang.stringMap.Add(LI.skill_rapture_prefix3, "Righteous");
                lang.stringMap.Add(LI.skill_rapture_prefix4, "Rapture");
                lang.stringMap.Add(LI.skill_rapture_suffix1, "of Reckoning");
                lang.stringMap.Add(LI.skill_rapture_suffix2, "of Conversion");
                lang.stringMap.Add(LI.skill_rapture_suffix3, "of Purity");
                lang.stringMap.Add(LI.skill_rapture_suffix4, "of Rapture");

                lang.stringMap.Add(LI.skill_swordofdamocles_prefix1, "Paranoia");
                lang.stringMap.Add(LI.skill_swordofdamocles_prefix2, "Damocles'");
                lang.stringMap.Add(LI.skill_swordofdamocles_prefix3, "The Unforgiving");
                lang.stringMap.Add(LI.skill_swordofdamocles_prefix4, "Paranoia");
                lang.stringMap.Add(LI.skill_swordofdamocles_suffix1, "of Judgement");
                lang.stringMap.Add(LI.skill_swordofdamocles_suffix2, "of Justice");
                lang.stringMap.Add(LI.skill_swordofdamocles_suffix3, "of Judgement");
                lang.stringMap.Add(LI.skill_swordofdamocles_suffix4, "of Justice");

                lang.stringMap.Add(LI.skill_lanceofsanctuary_prefix1, "Lancer's");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_prefix2, "Spearman's");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_prefix3, "Lancer's");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_prefix4, "Spearman's");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_suffix1, "of the Lancer");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_suffix2, "of the Lancer");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_suffix3, "of the Lancer");
                lang.stringMap.Add(LI.skill_lanceofsanctuary_suffix4, "of the Lancer");

                lang.stringMap.Add(LI.skill_tripleknives_prefix1, "Furious");
                lang.stringMap.Add(LI.skill_tripleknives_prefix2, "Fury");
                lang.stringMap.Add(LI.skill_tripleknives_prefix3, "Bladestorm");
                lang.stringMap.Add(LI.skill_tripleknives_prefix4, "Furious");
                lang.stringMap.Add(LI.skill_tripleknives_suffix1, "of Fury");
                lang.stringMap.Add(LI.skill_tripleknives_suffix2, "of thousand Knives");
                lang.stringMap.Add(LI.skill_tripleknives_suffix3, "of Blades");
                lang.stringMap.Add(LI.skill_tripleknives_suffix4, "of Fury");

                lang.stringMap.Add(LI.skill_sacrificingwhisp_prefix1, "Quasar");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_prefix2, "Sparkling");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_prefix3, "Quasar");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_prefix4, "Sparkling");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_suffix1, "of Transformation");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_suffix2, "of the Fallen");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_suffix3, "of Transformation");
                lang.stringMap.Add(LI.skill_sacrificingwhisp_suffix4, "of the Fallen");

                lang.stringMap.Add(LI.skill_whirlwindattack_prefix1, "Cyclone");
                lang.stringMap.Add(LI.skill_whirlwindattack_prefix2, "Tornado");
                lang.stringMap.Add(LI.skill_whirlwindattack_prefix3, "Whirlwind");
                lang.stringMap.Add(LI.skill_whirlwindattack_prefix4, "Cyclone");
                lang.stringMap.Add(LI.skill_whirlwindattack_suffix1, "of the Tornado");
                lang.stringMap.Add(LI.skill_whirlwindattack_suffix2, "of the Tornado");
                lang.stringMap.Add(LI.skill_whirlwindattack_suffix3, "of the Tornado");
                lang.stringMap.Add(LI.skill_whirlwindattack_suffix4, "of the Tornado");

                lang.stringMap.Add(LI.skill_holywhisp_prefix1, "Lightbringer");
                lang.stringMap.Add(LI.skill_holywhisp_prefix2, "Ghost");
                lang.stringMap.Add(LI.skill_holywhisp_prefix3, "Spirit");
                lang.stringMap.Add(LI.skill_holywhisp_prefix4, "Lightbringer");
                lang.stringMap.Add(LI.skill_holywhisp_suffix1, "of Rebirth");
                lang.stringMap.Add(LI.skill_holywhisp_suffix2, "of Transformation");
                lang.stringMap.Add(LI.skill_holywhisp_suffix3, "of Rebirth");
                lang.stringMap.Add(LI.skill_holywhisp_suffix4, "of Transformation");

                lang.stringMap.Add(LI.skill_flyingsword_prefix1, "Eagle");
                lang.stringMap.Add(LI.skill_flyingsword_prefix2, "Flying");
                lang.stringMap.Add(LI.skill_flyingsword_prefix3, "Winged");
                lang.stringMap.Add(LI.skill_flyingsword_prefix4, "Eagle");
                lang.stringMap.Add(LI.skill_flyingsword_suffix1, "of the Eagle");
                lang.stringMap.Add(LI.skill_flyingsword_suffix2, "of the Eagle");
                lang.stringMap.Add(LI.skill_flyingsword_suffix3, "of the Eagle");
                lang.stringMap.Add(LI.skill_flyingsword_suffix4, "of the Eagle");

                lang.stringMap.Add(LI.skill_devinecharge_prefix1, "Unstoppable");
                lang.stringMap.Add(LI.skill_devinecharge_prefix2, "Charging");
                lang.stringMap.Add(LI.skill_devinecharge_prefix3, "Unstoppable");
                lang.stringMap.Add(LI.skill_devinecharge_prefix4, "Charging");
                lang.stringMap.Add(LI.skill_devinecharge_suffix1, "of Charge");
                lang.stringMap.Add(LI.skill_devinecharge_suffix2, "of Speed");
                lang.stringMap.Add(LI.skill_devinecharge_suffix3, "of Charge");
                lang.stringMap.Add(LI.skill_devinecharge_suffix4, "of Speed");

                lang.stringMap.Add(LI.skill_warstomp_prefix1, "Gabriel's");
                lang.stringMap.Add(LI.skill_warstomp_prefix2, "Stunning");
                lang.stringMap.Add(LI.skill_warstomp_prefix3, "Warstomp");
                lang.stringMap.Add(LI.skill_warstomp_prefix4, "Gabriel's");
                lang.stringMap.Add(LI.skill_warstomp_suffix1, "of the High Order");
                lang.stringMap.Add(LI.skill_warstomp_suffix2, "of the Defender");
                lang.stringMap.Add(LI.skill_warstomp_suffix3, "of the High Order");
                lang.stringMap.Add(LI.skill_warstomp_suffix4, "of the Defender");

                lang.stringMap.Add(LI.skill_lightning_prefix1, "Storm");
                lang.stringMap.Add(LI.skill_lightning_prefix2, "Thunder");
                lang.stringMap.Add(LI.skill_lightning_prefix3, "Lightning");
                lang.stringMap.Add(LI.skill_lightning_prefix4, "Storm");
                lang.stringMap.Add(LI.skill_lightning_suffix1, "of Lightning");
                lang.stringMap.Add(LI.skill_lightning_suffix2, "of Thunder");
                lang.stringMap.Add(LI.skill_lightning_suffix3, "of Storm");
                lang.stringMap.Add(LI.skill_lightning_suffix4, "of Lightning");

                lang.stringMap.Add(LI.skill_holylight_prefix1, "Radiant");
                lang.stringMap.Add(LI.skill_holylight_prefix2, "Lightbringer");
                lang.stringMap.Add(LI.skill_holylight_prefix3, "Blinding");
                lang.stringMap.Add(LI.skill_holylight_prefix4, "Radiant");
                lang.stringMap.Add(LI.skill_holylight_suffix1, "of Light");
                lang.stringMap.Add(LI.skill_holylight_suffix2, "of Sunrise");
                lang.stringMap.Add(LI.skill_holylight_suffix3, "of Light");
                lang.stringMap.Add(LI.skill_holylight_suffix4, "of Sunrise");

                lang.stringMap.Add(LI.skill_blast_prefix1, "Blessed");
                lang.stringMap.Add(LI.skill_blast_prefix2, "Blasting");
                lang.stringMap.Add(LI.skill_blast_prefix3, "Blessed");
                lang.stringMap.Add(LI.skill_blast_prefix4, "Blasting");
                lang.stringMap.Add(LI.skill_blast_suffix1, "of Inner Strenght");
                lang.stringMap.Add(LI.skill_blast_suffix2, "of Inner Strenght");
                lang.stringMap.Add(LI.skill_blast_suffix3, "of Inner Strenght");
                lang.stringMap.Add(LI.skill_blast_suffix4, "of Inner Strenght");

                lang.stringMap.Add(LI.skill_sacrifice_prefix1, "Martyr's");
                lang.stringMap.Add(LI.skill_sacrifice_prefix2, "Martyr's");
                lang.stringMap.Add(LI.skill_sacrifice_prefix3, "Martyr's");
                lang.stringMap.Add(LI.skill_sacrifice_prefix4, "Martyr's");
                lang.stringMap.Add(LI.skill_sacrifice_suffix1, "of Sacrifice");
                lang.stringMap.Add(LI.skill_sacrifice_suffix2, "of Penance");
                lang.stringMap.Add(LI.skill_sacrifice_suffix3, "of Sacrifice");
                lang.stringMap.Add(LI.skill_sacrifice_suffix4, "of Penance");

                #endregion

                #region Buffs

                // Buff names follow the same four-prefix, four-suffix layout as the skills above,
                // under their own buff_ keys.
                lang.stringMap.Add(LI.buff_damage_prefix1, "Furor");
                lang.stringMap.Add(LI.buff_damage_prefix2, "Warrior's");
                lang.stringMap.Add(LI.buff_damage_prefix3, "Razor");
                lang.stringMap.Add(LI.buff_damage_prefix4, "Berserker's");
                lang.stringMap.Add(LI.buff_damage_suffix1, "of Anger");
                lang.stringMap.Add(LI.buff_damage_suffix2, "of Furor");
                lang.stringMap.Add(LI.buff_damage_suffix3, "of Strength");
                lang.stringMap.Add(LI.buff_damage_suffix4, "of Accuracy");

                lang.stringMap.Add(LI.buff_movement_prefix1, "Phantom");
                lang.stringMap.Add(LI.buff_movement_prefix2, "Hermes'");
                lang.stringMap.Add(LI.buff_movement_prefix3, "The Swift");
                lang.stringMap.Add(LI.buff_movement_prefix4, "Windwalker");
                lang.stringMap.Add(LI.buff_movement_suffix1, "of Speed");
                lang.stringMap.Add(LI.buff_movement_suffix2, "of Swiftness");
                lang.stringMap.Add(LI.buff_movement_suffix3, "of the Cougar");
                lang.stringMap.Add(LI.buff_movement_suffix4, "of Haste");

                lang.stringMap.Add(LI.buff_health_prefix1, "Soul Shield");
                lang.stringMap.Add(LI.buff_health_prefix2, "Dragonskin");
                lang.stringMap.Add(LI.buff_health_prefix3, "Defender's");
                lang.stringMap.Add(LI.buff_health_prefix4, "Ancient");
                lang.stringMap.Add(LI.buff_health_suffix1, "of the Heart");
                lang.stringMap.Add(LI.buff_health_suffix2, "of Life");
                lang.stringMap.Add(LI.buff_health_suffix3, "of Fortitude");
                lang.stringMap.Add(LI.buff_health_suffix4, "of Vitality");

                lang.stringMap.Add(LI.buff_mana_prefix1, "Blessed");
                lang.stringMap.Add(LI.buff_mana_prefix2, "Spirit");
                lang.stringMap.Add(LI.buff_mana_prefix3, "Resourceful");
                lang.stringMap.Add(LI.buff_mana_prefix4, "Blessed");
                lang.stringMap.Add(LI.buff_mana_suffix1, "of Energy");
                lang.stringMap.Add(LI.buff_mana_suffix2, "of Spirit");
                lang.stringMap.Add(LI.buff_mana_suffix3, "of Brilliance");
                lang.stringMap.Add(LI.buff_mana_suffix4, "of Clarity");

                lang.stringMap.Add(LI.buff_manaregen_prefix1, "The Frozen");
                lang.stringMap.Add(LI.buff_manaregen_prefix2, "Soothing");
                lang.stringMap.Add(LI.buff_manaregen_prefix3, "Cooling");
                lang.stringMap.Add(LI.buff_manaregen_prefix4, "The Frozen");
                lang.stringMap.Add(LI.buff_manaregen_suffix1, "of Cooling Rain");
                lang.stringMap.Add(LI.buff_manaregen_suffix2, "of Rejuvenation");
                lang.stringMap.Add(LI.buff_manaregen_suffix3, "of Cooling Rain");
                lang.stringMap.Add(LI.buff_manaregen_suffix4, "of Replenishment");

                lang.stringMap.Add(LI.buff_manacostreduction_prefix1, "Stargazer");
                lang.stringMap.Add(LI.buff_manacostreduction_prefix2, "Wiseman's");
                lang.stringMap.Add(LI.buff_manacostreduction_prefix3, "Stargazer");
                lang.stringMap.Add(LI.buff_manacostreduction_prefix4, "Wiseman's");
                lang.stringMap.Add(LI.buff_manacostreduction_suffix1, "of Wisdom");
                lang.stringMap.Add(LI.buff_manacostreduction_suffix2, "of Foresight");
                lang.stringMap.Add(LI.buff_manacostreduction_suffix3, "of Insight");
                lang.stringMap.Add(LI.buff_manacostreduction_suffix4, "of Knowledge");

                lang.stringMap.Add(LI.buff_manasteal_prefix1, "Righteous");
                lang.stringMap.Add(LI.buff_manasteal_prefix2, "Ravaging");
                lang.stringMap.Add(LI.buff_manasteal_prefix3, "Righteous");
                lang.stringMap.Add(LI.buff_manasteal_prefix4, "Barbarian");
                lang.stringMap.Add(LI.buff_manasteal_suffix1, "of the Thief");
                lang.stringMap.Add(LI.buff_manasteal_suffix2, "of the Beast");
                lang.stringMap.Add(LI.buff_manasteal_suffix3, "of the Thief");
                lang.stringMap.Add(LI.buff_manasteal_suffix4, "of the Beast");

                lang.stringMap.Add(LI.buff_cooldownreduction_prefix1, "Miracle");
                lang.stringMap.Add(LI.buff_cooldownreduction_prefix2, "Wondrous");
                lang.stringMap.Add(LI.buff_cooldownreduction_prefix3, "Starshower");
                lang.stringMap.Add(LI.buff_cooldownreduction_prefix4, "Miracle");
                lang.stringMap.Add(LI.buff_cooldownreduction_suffix1, "of Miracles");
                lang.stringMap.Add(LI.buff_cooldownreduction_suffix2, "of Wonders");
                lang.stringMap.Add(LI.buff_cooldownreduction_suffix3, "of Miracles");
                lang.stringMap.Add(LI.buff_cooldownreduction_suffix4, "of Celerity");

                lang.stringMap.Add(LI.buff_chargetimereduction_prefix1, "Dragonfly");
                lang.stringMap.Add(LI.buff_chargetimereduction_prefix2, "Lizard");
                lang.stringMap.Add(LI.buff_chargetimereduction_prefix3, "Dragonfly");
                lang.stringMap.Add(LI.buff_chargetimereduction_prefix4, "Lizard");
                lang.stringMap.Add(LI.buff_chargetimereduction_suffix1, "of Focus");
                lang.stringMap.Add(LI.buff_chargetimereduction_suffix2, "of Perseverance");
                lang.stringMap.Add(LI.buff_chargetimereduction_suffix3, "of Alacrity");
                lang.stringMap.Add(LI.buff_chargetimereduction_suffix4, "of Focus");

                #endregion

                // Saves the map through SaveCurrentLanguage to a fixed absolute path. Only the
                // key/translation pairs are written, not the language identifier.
                lang.SaveCurrentLanguage(@"C:\lang_en.xml");
            }
        }
    }
}
