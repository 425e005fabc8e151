/*
 * Tests for inventory items: picking them in a scene, the rows of the inventory bar, selecting an
 * item and using it on place spots, the gravity and dye items, and the collectible panel. bar
 * builds the shared ItemView under BootStrap the first time and reuses it after that; scene
 * empties it, loads a scene with the liquid manager and click effect, shows the bar and runs two
 * frames. item and spot build PickItemEvent and PlaceItemEvent objects while inactive, set their
 * fields and then activate them. Tests click with Player and read results through the
 * ItemController from EventManager, the error message and liquid system 0.
 */
using FrameWork;
using UIFrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// The inventory bar under BootStrap, built once as the boot object holds it across scenes: the row
        /// template "Item" (background, button, icon, description, a name label), the scroll strip and the
        /// shared description panel.
        /// </summary>
        internal static ItemView bar()
        {
            BootStrap boot = ABootStrap.GetInstance<BootStrap>();
            // The first test to ask for the bar may run before any stage exists; starting one
            // creates the boot object.
            if (boot == null)
            {
                Stage.start();
                boot = ABootStrap.GetInstance<BootStrap>();
            }
            // A bar already under the boot object is reused, so rows and state from earlier tests
            // remain until scene clears them.
            GameObject found = boot.F("ItemView");
            if (found != null)
            {
                return found.GetComponent<ItemView>();
            }
            GameObject view = new GameObject("ItemView");
            // Kept inactive while it is built, so its components wake only after every reference
            // is set and the view is activated.
            view.SetActive(false);
            view.transform.SetParent(boot.transform, false);
            GameObject row = child(view, "Item");
            row.AddComponent<Image>();
            row.AddComponent<UIButton>();
            row.AddComponent<ItemCmpt>();
            child(row, "icon").AddComponent<RectTransform>().gameObject.AddComponent<Image>();
            child(row, "description");
            GameObject label = child(row, "name");
            label.AddComponent<Text>();
            label.AddComponent<Localization>();
            // The description panel hangs on the boot object, not inside the view, and is handed
            // to the view as itemDesc.
            GameObject desc = child(boot.gameObject, "ItemDesc");
            child(desc, "text").AddComponent<Text>().gameObject.AddComponent<Localization>();
            ItemView itemView = view.AddComponent<ItemView>();
            itemView._scrollView = child(view, "Scroll").AddComponent<UIScrollRect>();
            itemView._scrollRectContent = child(view, "Content").AddComponent<RectTransform>();
            itemView.itemDesc = desc;
            view.SetActive(true);
            return itemView;
        }

        /// <summary>
        /// worldPositionStays false keeps each new child at its local origin under its parent.
        /// </summary>
        static GameObject child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// A test scene with the liquid world and the click effect, the bar emptied first.
        /// </summary>
        static void scene(System.Action build, bool colorItem = false)
        {
            bar();
            // Clears rows and models left by earlier tests before the new scene loads.
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemAllClear);
            Stage.load(() =>
            {
                Stage.make("LPManager", typeof(LPManager));
                MouseEffect effect = Stage.make("MouseEffect", typeof(MouseEffect)).GetComponent<MouseEffect>();
                // The click effect needs an object to show on a wrong click; an empty one serves
                // here.
                effect.clickWrong = new GameObject("wrong");
                build();
            });
            // A test scene is loaded past DWSceneManager, which still names the title scene, so the bar is
            // shown as the camera shows it when a chapter's opening ends, and the chapter is a new one, not a
            // resumed save.
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemSetShow, true);
            Singleton<DWSceneManager>.Instance.changeColorItem = colorItem;
            Singleton<DWSceneManager>.Instance.isResume = false;
            // Two frames let the new scene's components start before the test acts.
            Player.Frame(2);
        }

        static PickItemEvent item(int id, bool canPick, E_PickCond cond = E_PickCond.NONE, bool autoClick = false)
        {
            GameObject go = new GameObject("item" + id);
            // Inactive until every field is set, so the component wakes with its final id and
            // flags.
            go.SetActive(false);
            go.AddComponent<BoxCollider2D>();
            PickItemEvent pick = go.AddComponent<PickItemEvent>();
            pick.itemID = id;
            pick.canPick = canPick;
            pick.pickConditon = cond;
            // autoClick items reach the bar without a click even when canPick is false, which the
            // row and place tests rely on.
            pick.autoClick = autoClick;
            go.SetActive(true);
            return pick;
        }

        /// <summary>
        /// A place spot for an item, with the liquid it pours, the target it opens and the sprite it shows once
        /// placed.
        /// </summary>
        static PlaceItemEvent spot(int id)
        {
            GameObject go = new GameObject("spot" + id);
            go.SetActive(false);
            go.AddComponent<BoxCollider2D>();
            PlaceItemEvent place = go.AddComponent<PlaceItemEvent>();
            place.itemID = id;
            place.canPlace = true;
            // PLACE_POS is the default action; tests that need another action overwrite it.
            place.action = E_PlaceAction.PLACE_POS;
            child(go, "liquid").AddComponent<LPParticleGroupCircle>();
            child(go, "target").AddComponent<Target>();
            GameObject sprite = child(go, "sprite");
            sprite.AddComponent<SpriteRenderer>();
            // The sprite stays hidden until an item is placed on the spot.
            sprite.SetActive(false);
            go.SetActive(true);
            return place;
        }

        static ItemController controller()
        {
            return EventManager.getController<ItemController>();
        }

        static string errorText()
        {
            GameObject msg = UIManager.instance.ErrorMsg;
            // Null while the message is hidden; passing true finds the Text even on an inactive
            // child.
            return msg.activeSelf ? msg.GetComponentInChildren<Text>(true).text : null;
        }

        static LPParticleSystem water()
        {
            // Liquid system 0 is the one the tests fill and read.
            return LiquidManager.instance.LpMan.getParticle(0);
        }

        [Fact]
        public void J14_click_on_a_pickable_item_adds_its_row_hides_it_and_records_the_model()
        {
            PickItemEvent flower = null;
            scene(() => flower = item(Constant.ITEM_FLOWER, true));

            Player.Click(flower.gameObject);
            // One frame after the click, a flying copy named TestItem appears under the boot
            // object.
            Player.Frame();
            Transform flying = ABootStrap.GetInstance<BootStrap>().F("TestItem").transform;
            Vector3 from = flying.position;
            Player.Frame(40);
            // After 40 frames the copy has moved both left and down from where it started.
            Assert.True(flying.position.x < from.x && flying.position.y < from.y);
            Player.Frame(20);

            // Rows are named by item id, so the flower's row is "2".
            GameObject row = bar().F("2");
            Assert.NotNull(row);
            Assert.True(row.activeSelf);
            // The row label shows the localized name and description on two lines.
            Assert.Equal("Flower\nIt would look nice in a vase.", row.F<Text>("name").text);
            Assert.Null(ABootStrap.GetInstance<BootStrap>().F("TestItem"));
            Assert.False(flower.gameObject.activeSelf);
            // The model recorded under the item id holds the scene object, which is now hidden.
            Assert.Equal(flower.gameObject, controller().AllModels[2].Item);
            Assert.False(controller().takingItem);
        }

        [Fact]
        public void J14_an_item_not_pickable_yet_shows_1002_and_its_conditions_unlock_it()
        {
            PickItemEvent locked = null, byCollider = null, byFall = null, byAnimation = null, byLiquid = null, byBackground = null;
            GameObject ball = null;
            scene(() =>
            {
                locked = item(5, false);
                byCollider = item(12, false, E_PickCond.COLLIDER);
                byFall = item(10, false, E_PickCond.COLLIDER_ANIM);
                byFall.gameObject.AddComponent<Animator>();
                byAnimation = item(13, false, E_PickCond.ANIMATOR);
                byAnimation.animator = byAnimation.gameObject.AddComponent<Animator>();
                byLiquid = item(3, false, E_PickCond.TRIGGER);
                child(byLiquid.gameObject, "flow").AddComponent<LPFixtureBox>();
                byBackground = item(4, false, E_PickCond.BG_SHOW);
                byBackground.transform.position = new Vector3(5, 0, 0);
                child(byBackground.gameObject, "bg").AddComponent<TriggerEvent>().triggerType = E_TriggerType.BG_TRIGGER;
                ball = Stage.make("ball", typeof(CircleCollider2D));
            });

            Player.Click(locked.gameObject);
            // A locked item shows the "can't take" message and nothing is added, even after 60
            // frames.
            Assert.Equal("You can't take this yet.", errorText());
            Player.Frame(60);
            Assert.False(controller().AllModels.ContainsKey(5));
            Assert.True(locked.gameObject.activeSelf);

            // Contact unlocks a COLLIDER item at once, while the COLLIDER_ANIM item waits for its
            // animation.
            Player.Contact(byCollider.gameObject, ball);
            Player.Contact(byFall.gameObject, ball);
            Assert.True(byCollider.canPick);
            Assert.False(byFall.canPick);
            // The ANIMATOR item, given an animator before it woke, is already pickable without any
            // contact.
            Assert.True(byAnimation.canPick);
            Assert.False(byLiquid.canPick);
            // Particles are created at the positions of the liquid-triggered and
            // background-triggered items.
            water().CreateParticle(new LPParticle { Position = byLiquid.transform.position });
            water().CreateParticle(new LPParticle { Position = byBackground.transform.position });
            // After 90 frames the falling item is free, but both liquid conditions still hold.
            Player.Frame(90);
            Assert.True(byFall.canPick);
            Assert.False(byLiquid.canPick);
            Assert.False(byBackground.canPick);
            Player.Frame(20);
            // Twenty more frames and both liquid conditions unlock.
            Assert.True(byLiquid.canPick);
            Assert.True(byBackground.canPick);
        }

        [Fact]
        public void J15_a_row_click_selects_the_item_for_place_spots_and_a_second_click_unselects_it()
        {
            scene(() => item(Constant.ITEM_FLOWER, false, autoClick: true));
            GameObject row = bar().F("2");
            Color rest = row.GetComponent<Image>().color;
            float x = row.transform.localPosition.x;

            // Selecting a row sets the current item, shifts the row by clickOffset, recolours it,
            // and lets only place spots take clicks.
            Player.Click(row);
            Assert.Equal(2, controller().CurrentSelectItem);
            Assert.Equal(x + bar().clickOffset, row.transform.localPosition.x);
            Assert.NotEqual(rest, row.GetComponent<Image>().color);
            Assert.False(FilterService.instance.canClick(typeof(PickItemEvent)));
            Assert.True(FilterService.instance.canClick(typeof(PlaceItemEvent)));

            // A second click on the same row undoes every one of those changes.
            Player.Click(row);
            Assert.Equal(0, controller().CurrentSelectItem);
            Assert.Equal(x, row.transform.localPosition.x);
            Assert.Equal(rest, row.GetComponent<Image>().color);
            Assert.True(FilterService.instance.canClick(typeof(PickItemEvent)));

            // Hovering a row shows the shared description panel with the item's text, and leaving
            // hides it.
            Player.Hover(row, true);
            Assert.True(bar().itemDesc.activeSelf);
            Assert.StartsWith("Flower\n", bar().itemDesc.GetComponentInChildren<Text>().text);
            Player.Hover(row, false);
            Assert.False(bar().itemDesc.activeSelf);

            // The show event toggles the whole bar.
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemSetShow, false);
            Assert.False(bar().gameObject.activeSelf);
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemSetShow, true);
            Assert.True(bar().gameObject.activeSelf);

            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemAllClear);
            // After one frame the clear event has removed every row and model.
            Player.Frame();
            Assert.Null(bar().F("2"));
            Assert.Empty(controller().AllModels);
        }

        [Fact]
        public void J15_clearing_the_chapter_items_keeps_the_global_ones_and_closes_the_gap()
        {
            PickItemEvent kept = null, later = null;
            scene(() =>
            {
                item(Constant.ITEM_FLOWER, false, autoClick: true);
                kept = item(Constant.ITEM_COIN_ID, false, autoClick: true);
                // Marked global, so the coin survives the clear below.
                kept.isGlobe = true;
                later = item(Constant.ITEM_HAMMER, true);
            });
            float top = bar().F("2").transform.localPosition.y;

            // Removes the items not marked isGlobe: the flower row goes and the coin row stays.
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemClearGlobe);
            // The hammer is picked after the clear, so it takes the slot after the coin.
            Player.Click(later.gameObject);
            Player.Frame(60);

            Assert.Null(bar().F("2"));
            // The coin closes the gap at the top, and the hammer sits one rowHeight further on.
            Assert.Equal(top, bar().F("4").transform.localPosition.y);
            Assert.Equal(top + bar().rowHeight, bar().F("13").transform.localPosition.y);
        }

        [Fact]
        public void J16_a_selected_item_used_on_its_spot_is_placed_and_a_wrong_one_shows_1001()
        {
            PickItemEvent flower = null;
            PlaceItemEvent vase = null, slot = null;
            scene(() =>
            {
                flower = item(Constant.ITEM_FLOWER, false, autoClick: true);
                vase = spot(Constant.ITEM_FLOWER);
                slot = spot(Constant.ITEM_COIN_ID);
            });

            Player.Click(slot.gameObject);
            // With nothing selected, a click on a spot does nothing.
            Assert.False(slot.isUse);

            Player.Click(bar().F("2"));
            Player.Click(slot.gameObject);
            // A spot for another item shows the "can't be used" message and keeps the selection.
            Assert.Equal("That item can't be used here.", errorText());
            Assert.Equal(2, controller().CurrentSelectItem);
            Assert.False(slot.isUse);

            // The matching spot uses the item: the row and model go, the id is recorded as used,
            // and the selection clears.
            Player.Click(vase.gameObject);
            Player.Frame();
            Assert.Equal("Item used.", errorText());
            Assert.Null(bar().F("2"));
            Assert.False(controller().AllModels.ContainsKey(2));
            Assert.True(controller().IsItemUsed(2));
            Assert.Equal(0, controller().CurrentSelectItem);
            Assert.True(FilterService.instance.canClick(typeof(PickItemEvent)));
            // The placed item moves under the spot and is shown again.
            Assert.Equal(vase.transform, flower.transform.parent);
            Assert.True(flower.gameObject.activeSelf);
            Assert.True(vase.isUse);
            Assert.False(vase.GetComponent<Collider2D>().enabled);
            // The spot pours liquid, opens its target and shows its sprite, and its collider is
            // turned off.
            Assert.True(water().partsNum > 0);
            Assert.True(vase.GetComponentInChildren<Target>().isOpen);
            Assert.True(vase.F("sprite").activeSelf);
        }

        [Fact]
        public void J16_a_spot_placing_after_the_item_animation_keeps_it_in_use_and_a_broken_spot_shows_1007()
        {
            PickItemEvent coin = null, hammer = null, hook = null;
            PlaceItemEvent machine = null, nail = null, vase = null, trick = null;
            GameObject rock = null;
            scene(() =>
            {
                coin = item(Constant.ITEM_COIN_ID, false, autoClick: true);
                child(coin.gameObject, "anim").AddComponent<Animator>();
                hammer = item(Constant.ITEM_HAMMER, false, autoClick: true);
                machine = spot(Constant.ITEM_COIN_ID);
                machine.action = E_PlaceAction.PLAY_ANIM;
                nail = spot(Constant.ITEM_HAMMER);
                nail.action = E_PlaceAction.DESTROY;
                hook = item(Constant.ITEM_COIN_HOOK, false, autoClick: true);
                trick = spot(Constant.ITEM_COIN_HOOK);
                trick.action = E_PlaceAction.DESTROY;
                vase = spot(Constant.ITEM_FLOWER);
                vase.canBreak = true;
                rock = Stage.make("vaseBreakCollider", typeof(BoxCollider2D));
            });

            // The coin has an animator child, so on a PLAY_ANIM spot it is parented at once but
            // the spot is not in use until the animation ends.
            Player.Click(bar().F("4"));
            Player.Click(machine.gameObject);
            Assert.Equal(machine.transform, coin.transform.parent);
            Assert.False(machine.isUse);
            Player.Click(bar().F("13"));
            // Selecting another item while one is still in use shows this message.
            Assert.Equal("Another item is still in use.", errorText());
            Player.Frame(55);
            // After 55 frames the spot is in use and no item is current.
            Assert.True(machine.isUse);
            Assert.Equal(0, controller().CurrentUseItem);

            Player.Click(bar().F("13"));
            Player.Click(nail.gameObject);
            Player.Frame();
            // Compared with == null because a destroyed Unity object equals null; a DESTROY spot
            // removes the hammer.
            Assert.True(hammer == null);
            Assert.True(nail.isUse);

            // Item 3 stays on its spot and plays its coins instead of going.
            Player.Click(bar().F("3"));
            Player.Click(trick.gameObject);
            Player.Frame();
            Assert.Equal(trick.transform, hook.transform.parent);
            Assert.True(trick.isUse);

            // Contact with the rock breaks the vase spot, which has canBreak set, so using it
            // afterwards only shows the broken message.
            Player.Contact(vase.gameObject, rock);
            Player.Click(vase.gameObject);
            Assert.Equal("It's broken and can't be used any more.", errorText());
            Assert.False(vase.isUse);
        }

        [Fact]
        public void J17_the_gravity_switch_cycles_the_world_gravity_and_the_red_dye_turns_the_liquid_red()
        {
            scene(() =>
            {
                item(Constant.ITEM_GRAVITY_SCALE, false, autoClick: true);
                item(Constant.ITEM_CHANGECOLOR, false, autoClick: true);
            }, colorItem: true);
            // One blue particle gives the dye something to recolour.
            water().CreateParticle(new LPParticle { _Color = Color.blue });
            // The mouse sits inside the screen for the clicks that use the selected item.
            Player.Mouse(new Vector3(400, 300, 0));

            Player.Click(bar().F("11"));
            // Each press and release with the gravity item selected moves world gravity to the
            // next value in this sequence.
            float[] expected = { 0f, 9.8f, -9.8f };
            foreach (float y in expected)
            {
                Player.MouseButton(0, true);
                Player.Frame();
                Player.MouseButton(0, false);
                Player.Frame();
                Assert.Equal(y, LiquidManager.instance.LpMan.getWorldGravity().y, 3);
            }
            // Clicking the row again unselects the gravity item.
            Player.Click(bar().F("11"));

            Player.Click(bar().F("14"));
            Player.MouseButton(0, true);
            Player.Frame();
            Player.MouseButton(0, false);
            Player.Frame();
            // One use of the dye turns the particle red, removes its row and clears the selection.
            Assert.Equal(Color.red, water().Particles[0]._Color);
            Assert.Null(bar().F("14"));
            Assert.Equal(0, controller().CurrentSelectItem);
        }

        [Fact]
        public void J18_a_collectible_fills_its_slot_in_the_panel_that_its_entrance_opens_and_its_backdrop_closes()
        {
            PickItemEvent ball = null;
            InventoryEntranceView entrance = null;
            InventoryCollectionUI panel = null;
            scene(() =>
            {
                ball = item(Constant.ITEM_1STAR_DRAGONBALL, true);
                GameObject prefab = new GameObject("InventorySlot");
                InventorySlot slot = prefab.AddComponent<InventorySlot>();
                slot.bgImage = prefab.AddComponent<Image>();
                slot.slotBtn = prefab.AddComponent<Button>();
                slot.itemImage = child(prefab, "icon").AddComponent<Image>();
                // The panel builds its slots from this prefab, found under this asset path.
                Player.Assets["Prefab/UI/InventorySlot"] = prefab;

                GameObject root = new GameObject("Collection");
                entrance = child(root, "InventoryEntrance").AddComponent<InventoryEntranceView>();
                // The entrance button opens the collection panel.
                entrance.gameObject.AddComponent<Button>().onClick.AddListener(entrance.showCollection);
                GameObject view = child(root, "CollectionPanel");
                view.SetActive(false);
                // The panel's backdrop carries InventoryMask, whose click closes the panel.
                child(view, "Mask").AddComponent<InventoryMask>();
                panel = view.AddComponent<InventoryCollectionUI>();
                panel.m_textTitle = child(view, "title").AddComponent<Text>();
                panel.m_textDesc = child(view, "desc").AddComponent<Text>();
                panel.m_scroll = child(view, "scroll").AddComponent<ScrollRect>();
                panel.m_scrollContent = child(view, "content").AddComponent<RectTransform>();
                panel.m_grid = child(view, "grid");
            });

            Player.Click(ball.gameObject);
            Player.Frame(60);
            // Picking a collectible hides it from the scene but adds no bar row.
            Assert.Null(bar().F("52"));
            Assert.False(ball.gameObject.activeSelf);

            Player.Click(entrance.gameObject);
            Player.Frame();
            Assert.True(panel.gameObject.activeSelf);
            Transform grid = panel.m_grid.transform;
            // Opening the panel fills the grid with 25 slots.
            Assert.Equal(25, grid.childCount);
            Image found = grid.GetChild(0).GetComponent<InventorySlot>().itemImage;
            // The found ball shows its sprite in white, the next slot is tinted, and the seventh
            // slot's image is turned off.
            Assert.Equal(Color.white, found.color);
            Assert.Equal("dragonball1", found.sprite.texture.name);
            Assert.NotEqual(Color.white, grid.GetChild(1).GetComponent<InventorySlot>().itemImage.color);
            Assert.False(grid.GetChild(6).GetComponent<InventorySlot>().itemImage.enabled);

            Player.Click(grid.GetChild(0).gameObject);
            // Clicking a found slot shows its name and description.
            Assert.Equal("One-Star Ball", panel.m_textTitle.text);
            Assert.StartsWith("An orange glass ball with one red star inside.\n", panel.m_textDesc.text);
            Player.Click(grid.GetChild(1).gameObject);
            Assert.Equal("Four-Star Ball", panel.m_textTitle.text);
            // Clicking a slot not yet found shows its name with the "Not found yet." text.
            Assert.Equal("Not found yet.", panel.m_textDesc.text);

            Player.Click(panel.F("Mask"));
            // Clicking the backdrop closes the panel and clears the entrance's shown flag.
            Assert.False(panel.gameObject.activeSelf);
            Assert.False(entrance.isShow);
        }
    }
}
