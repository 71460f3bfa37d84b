using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Zenject;
using zaltanix.ui;
using Object = UnityEngine.Object;

namespace Zaltanix.Host
{
    /// <summary>
    /// The game's prefabs are not in the repository: a menu's prefab is built from its script.
    /// Every serialized field that refers to a game object or a component gets a child object of
    /// the field's name holding that component, itself built the same way a few levels down (the
    /// last level holds the engine's parts, unfilled, and none of the game's widgets);
    /// arrays and lists hold the elements the code reads (Counts); a field typed as a menu is left
    /// to the menu of the scene. Every object is a UI object (a RectTransform); an AnimationCurve is
    /// flat; the buttons call their script's handlers (Wire).
    /// </summary>
    public static class Prefabs
    {
        private const int Depth = 5;

        /// <summary>
        /// The prefab of each menu type of the game, among the resources under the name the code
        /// asks for it by (the type's name), inactive.
        /// </summary>
        public static void BuildMenus()
        {
            foreach (Type type in typeof(BasicMenu).Assembly.GetTypes())
            {
                if (typeof(BasicMenu).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    var menu = new GameObject(type.Name);
                    menu.AddComponent<RectTransform>();
                    menu.SetActive(false);
                    Fill(menu.AddComponent(type), Depth);
                    string back;
                    if (BackTo.TryGetValue(type.Name, out back))
                    {
                        menu.GetComponent<zaltanix.killshow.KillShowBasicMenu>().backToMenu = back;
                    }
                    Engine.RegisterResource(type.Name, menu);
                }
            }
        }

        /// <summary>
        /// The menu that back returns to from a menu (its prefab's backToMenu): the one it is
        /// opened from. A menu not listed is a root, whose back asks to quit.
        /// </summary>
        private static readonly Dictionary<string, string> BackTo = new Dictionary<string, string>
        {
            { "ChatMenu", "MainMenu" }, { "PlayMenu", "MainMenu" }, { "ChallengesMenu", "MainMenu" },
            { "ShopMenu", "MainMenu" }, { "CollectionMenu", "MainMenu" }, { "CharacterInfoMenu", "CollectionMenu" },
        };

        /// <summary>
        /// An object of the scene built from its script, as a menu's prefab is.
        /// </summary>
        public static T Build<T>(string name) where T : Component
        {
            return (T)Build(typeof(T), name, null, Depth);
        }

        private static Component Build(Type type, string name, Transform parent, int depth)
        {
            // Filled before it wakes, as a prefab's copy is.
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.AddComponent<RectTransform>().SetParent(parent, false);
            Component component = typeof(Transform).IsAssignableFrom(type) ? gameObject.transform : gameObject.AddComponent(type);
            Fill(component, depth);
            gameObject.SetActive(true);
            return component;
        }

        private static void Fill(Component component, int depth)
        {
            if (depth < 0)
            {
                return;
            }
            for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field) && IsEmpty(field.GetValue(component)))
                    {
                        object value = Make(field.FieldType, field.Name, Parent(component, type.Name + "." + field.Name), depth, Count(field));
                        if (value != null)
                        {
                            field.SetValue(component, value);
                        }
                        GameObject built = value as GameObject ?? (value as Component)?.gameObject;
                        if (built != null && Canvases.Contains(type.Name + "." + field.Name))
                        {
                            built.AddComponent<Canvas>();
                        }
                        if (built != null && Images.Contains(type.Name + "." + field.Name))
                        {
                            built.AddComponent<Image>();
                        }
                        if (built != null && Hidden.Contains(type.Name + "." + field.Name))
                        {
                            built.SetActive(false);
                        }
                    }
                }
            }
            Wire(component);
        }

        /// <summary>
        /// Each public On[X][Button]Click() handler of a game script (and each of Clicks) is called
        /// by its button: the script's field xButton, else that of a widget of the script's; a
        /// handler with no such field gets a Button child named after it (under the widget Holders
        /// names). The device's back key is not a button.
        /// </summary>
        private static void Wire(Component component)
        {
            if (component.GetType().Assembly != typeof(BasicMenu).Assembly || !(component is MonoBehaviour))
            {
                return;
            }
            var wired = new HashSet<string> { "OnNativeBackButtonClick" };
            foreach (MethodInfo handler in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                bool named = Regex.IsMatch(handler.Name, "^On\\w*Click\\w*$") || Clicks.Contains(component.GetType().Name + "." + handler.Name);
                if (!named || handler.GetParameters().Length > 0 || !wired.Add(handler.Name))
                {
                    continue;
                }
                string x = Regex.Match(handler.Name, "^On(\\w*?)(Button)?Click$").Groups[1].Value;
                string name = x.Length == 0 ? "button" : char.ToLowerInvariant(x[0]) + x.Substring(1) + "Button";
                object value = Field(component, name) ?? Widgets(component).Select(widget => Field(widget, name)).FirstOrDefault(found => found != null);
                Transform parent = Parent(component, component.GetType().Name + "." + handler.Name);
                GameObject holding = value as GameObject ?? (value as Component)?.gameObject;
                Button button = holding == null ? (Button)Build(typeof(Button), handler.Name, parent, 0)
                    : holding.GetComponentInChildren<Button>(true) ?? holding.AddComponent<Button>();
                Call(button, component, handler.Name);
            }
        }

        /// <summary>
        /// The object a serialized field of the script holds, if any.
        /// </summary>
        private static object Field(Component script, string name)
        {
            FieldInfo field = script.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            object value = field != null && IsSerialized(field) ? field.GetValue(script) : null;
            return (value is Component || value is GameObject) && !IsEmpty(value) ? value : null;
        }

        private static IEnumerable<MonoBehaviour> Widgets(Component script)
        {
            return script.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(IsSerialized).Select(field => field.GetValue(script) as MonoBehaviour)
                .Where(widget => widget != null && widget.GetType().Assembly == typeof(BasicMenu).Assembly);
        }

        /// <summary>
        /// The handlers (script.method) a button calls whose name is not On...Click.
        /// </summary>
        private static readonly HashSet<string> Clicks = new HashSet<string>
        {
            "GalleryBannerWidget.OpenSale",
        };

        /// <summary>
        /// The object (script.field) under which the prefab keeps a handler's button that has no
        /// field, or a field's object: shown with it.
        /// </summary>
        private static readonly Dictionary<string, string> Holders = new Dictionary<string, string>
        {
            { "ChatMenu.OnReportPlayerButtonClick", "chatSelectedPlayerWidget" },
            { "CharacterInfoMenu.buyCharacterButton", "lockedContainer" },
            { "OpenGachaMenu.OnOpenButtonClick", "openButtonObject" },
            { "OpenGachaMenu.OnGachaCloseButtonClick", "closeButton" },
            { "FinishBattleMenu.OnContinueButtonClick", "continueButtonGroup" },
            { "LevelUpMenu.OnOpenButtonClick", "rewardsWidget" },
        };

        private static Transform Parent(Component script, string key)
        {
            string holder;
            object held = Holders.TryGetValue(key, out holder) ? Field(script, holder) : null;
            return (held as GameObject)?.transform ?? (held as Component)?.transform ?? script.transform;
        }

        private static void Call(Button button, Component target, string handler)
        {
            PersistentCall call = button.gameObject.AddComponent<PersistentCall>();
            call.button = button;
            call.target = (MonoBehaviour)target;
            call.handler = handler;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && !field.IsDefined(typeof(InjectAttribute), false);
        }

        private static bool IsEmpty(object value)
        {
            return value == null || (value is Object unityObject && unityObject == null);
        }

        /// <summary>
        /// How many elements a list or array field holds in the game's prefab, where the code
        /// reads them by position: none unless listed.
        /// </summary>
        private static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
        {
            { "SideWidgetBar.buttons", 5 },
            { "TopWidgetBar.resourceBars", 3 },
            { "TopWidgetBar.latencyIcons", 3 },
            { "FinishBattleMenu.statisticWidgets", 5 },
            { "FinishBattleMenu.effectVictoryFx", 3 },
            { "FinishBattleMenu.effectDefeatFx", 3 },
            { "ArenaInfoWidgetsScroller.paginationBullets", 1 },
            { "ArenaInfoWidget.unlockArsenalWidgets", 5 },
            { "PlayMenu.playStatWidgets", 5 },
            { "PlayMenu.playTeamPlayerWidgets", 2 },
            { "SeasonRewardsInfoPopup.arenaChestRewardWidgets", 3 },
            { "SeasonRewardsInfoPopup.guaranteedArenaChestRewardWidgets", 2 },
            { "ShopMenu.shopCategoryButtons", 4 },
            { "ShopMenu.shopColumnWidgets", 1 },
            { "ShopMenu.shopCharacterItemWidgets", 1 },
            { "ShopColumnWidget.shopItemWidgets", 2 },
            { "CharacterRowCellView.characterWidgets", 3 },
            { "ArsenalRowCellView.cardWidgets", 3 },
            { "CardInfoMenu.cardStatValueWidgets", 5 },
            { "SkillInfoWidget.statValueWidgets", 5 },
            { "CharacterInfoMenu.statBarWidgets", 3 },
            { "CharacterInfoMenu.statValueWidgets", 1 },
            { "CharacterInfoMenu.skillInfoButtons", 3 },
            { "CharacterInfoMenu.arsenalLoadoutButtons", 3 },
            { "DailyQuestWidget.resources", 2 },
            { "DailyRewardCollectionWidget.widgets", 2 },
            { "BoxInventoryWidget.boxWidgets", 4 },
            { "ChatMenu.chatChannelButtons", 2 },
            { "BoxInfoPopup.rewardWidgets", 2 },
            { "BoxInfoPopup.contentWidgets", 3 },
            { "BoxInfoPopup.contentHeroesWidgets", 3 },
            { "BoxShopInfoPopup.rewardWidgets", 2 },
            { "BoxShopInfoPopup.contentWidgets", 3 },
            { "BoxShopInfoPopup.contentHeroesWidgets", 3 },
            { "SaleChestWidget.rewardWidgets", 2 },
            { "SaleChestWidget.contentWidgets", 2 },
            { "OpenGachaMenu.prizeContainers", 2 },
            { "OpenGachaMenu.skinPrizeWidgets", 2 },
            { "OpenGachaMenu.cardPrizeWidgets", 2 },
            { "OpenGachaMenu.resourcePrizeWidgets", 2 },
            { "OpenGachaMenu.characterPrizeWidgets", 2 },
            { "LobbyMenu.playerWidgets", 6 },
            { "SelectCharacterRowCellView.characterWidgets", 3 },
            { "SelectCharacterMenu.teamCharacterWidgets", 2 },
            { "BattleLoadingMenu.teamWidgets", 3 },
            { "LoadingTeamWidget.teamCharacterWidgets", 2 },
            { "BattleMenu.skillWidgets", 1 },
            { "BattleMenu.arsenalCardWidgets", 2 },
            { "BattleMenu.latencyIcons", 3 },
            { "BattleMenu.characterStatusWidgets", 2 },
            { "VictoryBoxPopup.markerWidgets", 4 },
            { "VictoryBoxPopup.rewardInfoWidgets", 4 },
            { "VictoryBoxPopup.progressMarkerBars", 3 },
            { "VictoryBoxWidget.steps", 3 },
        };

        /// <summary>
        /// The children (script.field) that the code asks for their Canvas.
        /// </summary>
        private static readonly HashSet<string> Canvases = new HashSet<string>
        {
            "FinishBattleMenu.effectResultLabel", "FinishBattleMenu.resultContainer",
        };

        /// <summary>
        /// The children (script.field) that the code asks for their Image.
        /// </summary>
        private static readonly HashSet<string> Images = new HashSet<string>
        {
            "SelectCharacterMenu.selectorTransform",
        };

        /// <summary>
        /// The children (script.field) the prefab keeps hidden: their Show turns them on and nothing
        /// shows them.
        /// </summary>
        private static readonly HashSet<string> Hidden = new HashSet<string>
        {
            "PromoGalleryWidget.boxGalleryWidget",
            "PreviewPopup.previewCharactersScroller", "PreviewPopup.previewActionsScroller", "PreviewPopup.previewArsenalScroller",
        };

        private static int Count(FieldInfo field)
        {
            int count;
            return Counts.TryGetValue(field.DeclaringType.Name + "." + field.Name, out count) ? count : 0;
        }

        private static object Make(Type type, string name, Transform parent, int depth, int count = 0)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), count);
                for (int i = 0; i < count; i++)
                {
                    array.SetValue(Make(type.GetElementType(), name + i, parent, depth), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++)
                {
                    list.Add(Make(type.GetGenericArguments()[0], name + i, parent, depth));
                }
                return list;
            }
            if (type == typeof(AnimationCurve))
            {
                return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            }
            if (depth == 0 && type.Assembly == typeof(BasicMenu).Assembly || typeof(BasicMenu).IsAssignableFrom(type))
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                var child = new GameObject(name);
                child.transform.SetParent(parent, false);
                return child;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return Build(type, name, parent, depth - 1);
            }
            return null;
        }
    }
}
