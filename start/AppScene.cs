using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evtelio.QRCode;
using Evtelio.UI;
using Evtelio.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evtelio.Start
{
    /// <summary>
    /// Does what Unity and the app's scene would: creates the GameObjects with the app's
    /// components, fills every serialized field with a created object (as the scene's references
    /// do), wires a button to each click handler of a screen and then activates the scene, so
    /// Awake, OnEnable and Start run on filled fields.
    /// </summary>
    public class AppScene
    {
        // Components the scene holds once; a field of such a type points at that one object.
        private readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
        private readonly GameObject root = new GameObject("Scene");
        private readonly GameObject prefabs = new GameObject("Prefabs");

        // The scene's buttons whose names differ from their click handler's.
        private static readonly Dictionary<string, string> HandlerButtons = new Dictionary<string, string>
        {
            { "Vouches", "vouchersButton" }, { "ImpressumButton", "btnImpressum" }, { "AgbButton", "btnAgb" }, { "PrivacyButton", "btnPrivacy" },
            { "AfterVideoAbort", "AfterVideoCancelButton" }, { "AfterVideoSendRating", "AfterVideoSendButton" },
            { "AfterVideoStarRatingButton", "AfterVideoStarRating" }, { "Button", "CloseButton" }
        };

        public AppScene()
        {
            root.SetActive(false);
            prefabs.SetActive(false);

            Add<EvtelioGame>("EvtelioGame");
            foreach (var type in new[] { typeof(VideoSetup), typeof(UiSFX), typeof(DownloadTools), typeof(VoucherSetup), typeof(ImageCache) })
            {
                Add(type, type.Name);
            }
            var eventSystem = Add<EventSystem>("EventSystem").gameObject;
            eventSystem.AddComponent<StandaloneInputModule>();
            eventSystem.AddComponent<VRInputModule>();
            eventSystem.AddComponent<GvrPointerInputModule>();

            var menu = Add<MenuSwitcher>("Menu");
            menu.gameObject.AddComponent<PreviewImageSwitcher>();
            Screens = Enum.GetValues(typeof(MenuSwitcher.Screen)).Cast<MenuSwitcher.Screen>().Where(s => s >= 0).OrderBy(s => (int)s)
                .Select(s => Child(menu.transform, s.ToString())).ToArray();
            Set(menu, "Screens", Screens);

            var languages = Screen(MenuSwitcher.Screen.FreeToUse, typeof(LanguageSelector)).GetComponent<LanguageSelector>();
            for (int i = 0; i < LocalizationSupport.Languages.Length; i++)
            {
                var index = i;
                ((Button)Create(typeof(Button), languages.transform, LocalizationSupport.Languages[i].ToString())).onClick.AddListener(() => languages.SelectLanguage(index));
            }
            Screen(MenuSwitcher.Screen.MainMenue, typeof(MainMenueController));
            Pager(Screen(MenuSwitcher.Screen.VideoSelection, typeof(VideoSelectionController)), typeof(VideoViewObjectComponent));
            Screen(MenuSwitcher.Screen.VideoDetail, typeof(VideoDetailController), typeof(VideoContentPreview), typeof(ShareFunction));
            Pager(Screen(MenuSwitcher.Screen.CategorySelection, typeof(CoasterCategorySelectionController)), typeof(CoasterViewObjectComponent));
            Pager(Screen(MenuSwitcher.Screen.CoasterSelection, typeof(CoasterSelectionController)), typeof(CoasterViewObjectComponent));
            Screen(MenuSwitcher.Screen.Settings, typeof(SettingsController));
            Screen(MenuSwitcher.Screen.Impressum, typeof(ImpressumController));
            Screen(MenuSwitcher.Screen.QRCode, typeof(QRCodeTestController));
            var voucher = Screen(MenuSwitcher.Screen.VoucherDetail, typeof(VoucherDetailController), typeof(VouchesContentController));
            Set(voucher.GetComponent<VouchesContentController>(), "qrRenderSystem", Prefab("QRRenderSystem", typeof(RenderQRController)));
            Pager(Screen(MenuSwitcher.Screen.VoucherSelection, typeof(VoucherSelectionController)), typeof(VoucherViewObjectComponent));
            Pager(Screen(MenuSwitcher.Screen.TicketSelection, typeof(TicketSelectionController)), typeof(CoasterViewObjectComponent));
            Screen(MenuSwitcher.Screen.TicketDetail, typeof(TicketDetailController), typeof(TicketContentPreview));
            Screen(MenuSwitcher.Screen.GiftCode, typeof(GiftCodeController));

            Set(Add<PopupDialog>("PopupDialog"), "buttonPref", Prefab("PopupButton", typeof(Button)));
            var intro = Add<IntroController>("Intro");
            intro.gameObject.AddComponent<Canvas>();
            var preloading = Add<PreloadingIntro>("PreloadingIntro");
            preloading.gameObject.AddComponent<UiGroupAnimator>();
            Set(intro, "screens", new IntroScreen[] { preloading });
            Add<LoadingRoomControler>("LoadingRoom");
            Add<DataReloadingController>("DataReloader").gameObject.AddComponent<Canvas>();
            Add<OnVRFokusChanged>("VrFocus");
            // The menu's smaller parts, each on its own object as the scene places them.
            var parts = Child(root.transform, "Parts");
            foreach (var type in new[] { typeof(AnimatedUiObject), typeof(AnimatedUiObjectLimiterPlugin), typeof(MoveBasedOnTextLength), typeof(SpriteAnimation),
                typeof(StaticLocalisationController), typeof(ExperienceWarningLocalization), typeof(UiButtonTimeOut), typeof(lanroLia_FadeControl),
                typeof(lanroLia_CustomButtonFadeOutPanelOnLeave), typeof(CardboardTouchOverride), typeof(lanroLia_CameraForwardCardboard) })
            {
                Child(parts.transform, type.Name).AddComponent(type);
            }
            var localisation = parts.GetComponentInChildren<Evtelio.StaticLocalisationController>(true);
            Set(localisation, "keys", new[] { "close_Btn" });
            Set(localisation, "textComponents", new[] { Child(localisation.transform, "Text").AddComponent<Text>() });

            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                Fill(component);
            }
            // The camera manager switches the render mode of the menu's canvas.
            var menuSetup = Field(typeof(lanroLia_CameraManager), "menueSetup").GetValue(shared[typeof(lanroLia_CameraManager)]) as GameObject;
            menuSetup.layer = LayerMask.NameToLayer("MenuUI");
            menuSetup.AddComponent<Canvas>();
            menuSetup.AddComponent<InitUI_2DMenu>();
            var question = (CardboardQuestion)shared[typeof(CardboardQuestion)];
            foreach (var answer in new[] { true, false })
            {
                ((Button)Create(typeof(Button), question.transform, answer ? "Yes" : "No")).onClick.AddListener(() => question.OnAnswer(answer));
            }
            // A phone held in the hand: the menu starts on the flat screen.
            Set(shared[typeof(lanroLia_CameraManager)], "currentDeviceUSED", lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera);
            // The screens lie inactive until the menu shows them.
            foreach (var screen in Screens)
            {
                screen.SetActive(false);
            }
            root.SetActive(true);
        }

        /// <summary>
        /// One GameObject per MenuSwitcher.Screen, in the order of its values.
        /// </summary>
        public GameObject[] Screens { get; private set; }

        /// <summary>
        /// The shown screen's GameObject; while a video plays, the movie player's.
        /// </summary>
        public GameObject Shown
        {
            get
            {
                var current = MenuSwitcher.Instance.CurrentScreen;
                return current == MenuSwitcher.Screen.VideoPlayer ? VideoSetup.Instance.CurrentMediaPlayer.gameObject : Screens[(int)current];
            }
        }

        /// <summary>
        /// The active buttons of a screen (or of the open popup), by name.
        /// </summary>
        public IEnumerable<Button> Buttons(GameObject screen)
        {
            return screen.GetComponentsInChildren<Button>();
        }

        /// <summary>
        /// A tap: a button that is not interactable does nothing.
        /// </summary>
        public static void Click(Button button)
        {
            if (button.IsInteractable()) button.onClick.Invoke();
        }

        private GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        private T Add<T>(string name) where T : Component
        {
            return (T)Add(typeof(T), name);
        }

        private Component Add(Type type, string name)
        {
            var component = Child(root.transform, name).AddComponent(type);
            shared[type] = component;
            return component;
        }

        private GameObject Screen(MenuSwitcher.Screen screen, params Type[] types)
        {
            var go = Screens[(int)screen];
            go.AddComponent<UiGroupAnimator>();
            foreach (var type in types)
            {
                shared[type] = go.AddComponent(type);
                if (shared[type] is ViewController) Set(shared[type], "screenName", screen.ToString());
            }
            return go;
        }

        private void Pager(GameObject screen, Type viewObject)
        {
            var pager = screen.GetComponent<VideoPager>() ?? screen.AddComponent<VideoPager>();
            Set(pager, "viewObjectPrefab", Prefab(viewObject.Name, viewObject, typeof(lanroLia_VideoObjectClick)));
            Set(pager, "pageIndicatorPrefab", Prefab("PageIndicator", typeof(Image)));
        }

        /// <summary>
        /// A prefab lies under an inactive holder, so it never runs; its copies do.
        /// </summary>
        private GameObject Prefab(string name, params Type[] types)
        {
            var go = Child(prefabs.transform, name);
            foreach (var type in types)
            {
                Fill(go.AddComponent(type));
            }
            if (go.GetComponent<Button>() != null) AddButtonParts(go, string.Empty);
            return go;
        }

        /// <summary>
        /// A button's image and the label text below it.
        /// </summary>
        private void AddButtonParts(GameObject button, string label)
        {
            button.AddComponent<Image>();
            Child(button.transform, "Label").AddComponent<Text>().text = label;
        }

        private static void Set(object target, string name, object value)
        {
            Field(target.GetType(), name).SetValue(target, value);
        }

        /// <summary>
        /// The instance field of that name on the type or a base type, any visibility and case.
        /// </summary>
        public static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
                if (field != null) return field;
            }
            return null;
        }

        /// <summary>
        /// Fills the serialized fields that are still empty as Unity would: strings and lists are
        /// never null, a reference gets a created object, an array of components five of them. A
        /// screen's click handlers get a button each.
        /// </summary>
        private void Fill(Component component)
        {
            for (var type = component.GetType(); type != null && !IsEngineType(type); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsNotSerialized || field.GetValue(component) != null ||
                        (component is UiGroupAnimator && !field.FieldType.IsArray))
                    {
                        continue;
                    }
                    // The rating panel's parts lie in its layout, shown only after a video.
                    var parent = field.Name.StartsWith("AfterVideo") && field.Name != "AfterVideoLayout" ? ((GameObject)Field(type, "AfterVideoLayout").GetValue(component)).transform : component.transform;
                    var value = Create(field.FieldType, parent, field.Name);
                    if (value != null) field.SetValue(component, value);
                }

                if (component is ViewController || component is BaseViewObject || component is MainMenueController || component is QRCodeFullsize)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name.StartsWith("On") && m.Name.EndsWith("Clicked") && m.GetParameters().Length <= 1))
                    {
                        // The button a serialized field names is the one wired to the handler;
                        var name = method.Name.Substring(2, method.Name.Length - 9);
                        var handler = method;
                        var indexed = handler.GetParameters().Length == 1;
                        // a handler with an index is wired to each star image, with the count of
                        // stars up to it.
                        var field = Field(type, HandlerButtons.ContainsKey(name) ? HandlerButtons[name] : name) ?? Field(type, name + "Button");
                        var value = field == null ? null : field.GetValue(component);
                        var buttons = value is Image[] ? ((Image[])value).Select(image => image.gameObject.AddComponent<Button>()).ToArray()
                            : new[] { value as Button ?? (Button)Create(typeof(Button), component.transform, name) };
                        for (int i = 0; i < buttons.Length; i++)
                        {
                            var args = indexed ? new object[] { i + 1 } : null;
                            buttons[i].onClick.AddListener(() => handler.Invoke(component, args));
                        }
                    }
                    // A text handler listens to the component's input fields.
                    foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name.StartsWith("On") && m.Name.EndsWith("TextChanged") && m.GetParameters().Length == 0))
                    {
                        var handler = method;
                        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(f => f.FieldType == typeof(InputField)))
                        {
                            ((InputField)field.GetValue(component)).onValueChanged.AddListener(text => handler.Invoke(component, null));
                        }
                    }
                }
            }
        }

        private static bool IsEngineType(Type type)
        {
            return type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
        }

        private object Create(Type type, Transform parent, string name)
        {
            if (type == typeof(string)) return string.Empty;
            if (type == typeof(GameObject)) return Child(parent, name);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            if (type == typeof(Sprite[])) return new[] { Create(typeof(Sprite), parent, name) as Sprite };
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsArray)
            {
                var element = type.GetElementType();
                var concrete = typeof(Component).IsAssignableFrom(element) && !element.IsAbstract;
                var array = Array.CreateInstance(element, concrete ? 5 : 0);
                for (int i = 0; i < array.Length; i++) array.SetValue(Create(element, parent, name + i), i);
                return array;
            }
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(Renderer)) type = typeof(MeshRenderer);
            if (type.IsAbstract) return null;

            Component component;
            if (shared.TryGetValue(type, out component)) return component;
            component = Child(parent, name).AddComponent(type);
            if (component is DataReloading) Fill(component.gameObject.AddComponent<UiGroupAnimator>());
            if (type == typeof(Button)) AddButtonParts(component.gameObject, name);
            if (!IsEngineType(type))
            {
                if (!(component is UiGroupAnimator)) shared[type] = component;
                Fill(component);
            }
            return component;
        }
    }
}
