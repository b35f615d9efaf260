// Stands in for the scene file and the project settings of the Unity project: builds in code every object the scripts
// look up (names, components, colliders, layers, SpriteStudio roots with their parts, audio sources, the inspector
// fields the scene fills), registers the prefabs that Resources.Load and Instantiate need, and declares the layer
// table and the script execution order.
// Units: the cameras show 2 * ORTHO world units in height (Unity units, as AddPointText's 0.05 a second, the 0.1 drag
// threshold in Manager.TouchLittlePig and StatusManager's 0.05 margin take them); Character/Camera is scaled by
// 1 / PIXELS, so View and everything under it are in the pixel-like units of the scripts' constants. On the default
// 720 x 1280 screen the play area (AreaLimit) is View x -270..270, y -240..480, and View/UI sits near the bottom.
using UnityEngine;

public static class Scene
{
	public const float PIXELS = 100f;                 // View units in a world unit
	public const float ORTHO = 480f / PIXELS;

	// the project's layer table (Unity's tag manager): user layers from 8 up
	static readonly string[] LAYERS = {
		"PARENT", "PARENT_CORE", "ITEM", "FOOD", "TARGET", "CHICK", "DUCK", "CHICK_LEADER", "DUCK_LEADER", "FRIEND",
		"LITTLE_PIG_1", "LITTLE_PIG_2", "LITTLE_PIG_3", "LITTLE_PIG_4", "LITTLE_PIG_5",
		"LITTLE_PIG_6", "LITTLE_PIG_7", "LITTLE_PIG_8", "LITTLE_PIG_9", "LITTLE_PIG_10",
	};

	// the pig's SpriteStudio part tree (Pig.GetSpriteStudioParts) with offsets from the parent part, in sow units
	static readonly object[,] PIG_PARTS = {
		{ "Body", 0f, 50f }, { "Body/Shoulder", 40f, 10f }, { "Body/Shoulder/Face", 30f, 10f },
		{ "Body/Shoulder/Face/Ear_R", 5f, 25f }, { "Body/Shoulder/Face/Ear_L", -5f, 25f },
		{ "Body/Shoulder/Face/Eye_R", 12f, 8f }, { "Body/Shoulder/Face/Eye_L", 0f, 8f },
		{ "Body/Shoulder/Face/Nose", 22f, -5f }, { "Body/Shoulder/Face/Nose/Nose_Top", 8f, 0f },
		{ "Body/Shoulder/ForeFoot_R", 10f, -40f }, { "Body/Shoulder/ForeFoot_R/ForeFoot_R_Top", 0f, -12f },
		{ "Body/Shoulder/ForeFoot_L", -10f, -40f }, { "Body/Shoulder/ForeFoot_L/ForeFoot_L_Top", 0f, -12f },
		{ "Body/Hip", -50f, 0f }, { "Body/Hip/BackFoot_L", -10f, -40f }, { "Body/Hip/BackFoot_L/BackFoot_L_Top", 0f, -12f },
		{ "Body/Hip/BackFoot_R", 10f, -40f }, { "Body/Hip/BackFoot_R/BackFoot_R_Top", 0f, -12f }, { "Body/Hip/Tail", -25f, 10f },
	};

	// the friends: prefix, count, collider layer (leader, others), SS roots (path: parts) of the first and of the others
	// (null: as the first), collider radius
	static readonly Friend[] FRIENDS = {
		new Friend("Chick", 6, "CHICK_LEADER", "CHICK", 16,
			new[] { "body/chicken:root body/duck_legs_L body/duck_legs_R body/neck/head/beak",
				"legs/chicken:root body/neck body/duck_legs_L body/duck_legs_R", "chicken_shadow:root" },
			new[] { "body/chick:root", "duck_shadow:root" }),
		new Friend("Duck", 6, "DUCK_LEADER", "DUCK", 16,
			new[] { "body/duck:root body/duck_legs_L body/duck_legs_R body/neck/head/beak",
				"legs/duck:root body/neck body/duck_legs_L body/duck_legs_R", "duck_shadow:root" },
			new[] { "body/duck_chick:root", "duck_shadow:root" }),
		new Friend("Penguin", 7, "FRIEND", "FRIEND", 18,
			new[] { "body/penguin:root body/head/beak body/wing_L body/wing_R body/legs_L body/legs_R",
				"legs/penguin:root body/head body/wing_L body/wing_R body/legs_L body/legs_R", "penguin_shadow:root" }, null),
		new Friend("Rabbit", 4, "FRIEND", "FRIEND", 16,
			new[] { "body/rabbit:root body/shoulder/face body/shoulder/forefoot_L body/shoulder/forefoot_R body/hip/backfoot_L body/hip/backfoot_R body/hip/tail",
				"legs/rabbit:root body/shoulder/face body/shoulder/forefoot_L body/shoulder/forefoot_R body/hip/backfoot_L body/hip/backfoot_R body/hip/tail",
				"rabbit_shadow:root" }, null),
		new Friend("Bambi", 3, "FRIEND", "FRIEND", 0,
			new[] { "body/bambi:root body/shoulder/neck/face/ear_R body/shoulder/forefoot_L body/shoulder/forefoot_R body/hip/backfoot_L body/hip/backfoot_R",
				"legs/bambi:root body/shoulder/neck/face/ear_R body/shoulder/forefoot_L body/shoulder/forefoot_R body/hip/backfoot_L body/hip/backfoot_R",
				"bambi_shadow:root" }, null),
	};

	class Friend
	{
		public string prefix, leader_layer, layer;
		public int count;
		public float radius;
		public string[] first, others;
		public Friend(string p, int n, string ll, string l, float r, string[] f, string[] o)
		{
			prefix = p; count = n; leader_layer = ll; layer = l; radius = r; first = f; others = o ?? f;
		}
	}

	public static void Settings()
	{
		for (int i = 0; i < LAYERS.Length; i++) LayerMask.names[8 + i] = LAYERS[i];

		// Script Execution Order. PigManager.Start finds Icon_n, HappyPoint, Tree_n, Flower_n before their own Start
		// hides them, so those come after it. On the first tick, the components that initialise (and hide) themselves
		// in their first FixedUpdate run before PigManager.FixedUpdate, so that what it shows on that tick (the
		// welcome-back gift box) is not hidden again. The pigs stay after it (default order, created later): their
		// first FixedUpdate may already sit down and count happies, which needs the HappyPoint that PigManager shows
		// on that tick.
		foreach (System.Type t in new[] { typeof(Icon), typeof(HappyManager), typeof(Tree), typeof(Flower) })
			Engine.execution_order[t] = 10;
		foreach (System.Type t in new[] { typeof(MealTable), typeof(TableMini), typeof(DlButton), typeof(SettingButton),
			typeof(CharacterButton), typeof(LevelButton), typeof(NodeButton), typeof(PresentBox), typeof(Balloon),
			typeof(Chick), typeof(Duck), typeof(Penguin), typeof(Rabbit), typeof(Bambi), typeof(Butterfly) })
			Engine.execution_order[t] = -10;
		// CollectionManager's first FixedUpdate puts each box on its pedestal and gives them their z slot (no) before
		// those initialise on that tick and the last of them hides the Collection panel
		Engine.execution_order[typeof(CollectionManager)] = -20;
	}

	public static void Build()
	{
		Prefabs();

		GameObject manager = Make("Manager", null);
		manager.AddComponent<Data>();
		manager.AddComponent<Manager>()._effect_prefab = Resources.Load<EffectTouch>("prefab/EffectTouch");

		GameObject bgm = Make("BGM", null);
		Audio(bgm, 1, "bgm/bgm_1");
		Bgm b = bgm.AddComponent<Bgm>();
		b._clip_bgm_1 = (AudioClip)Resources.Load("bgm/bgm_1");
		b._clip_sleep = (AudioClip)Resources.Load("bgm/sleep");

		// the home background (spring and summer); the code sets it only for the opening, autumn and winter
		GameObject camera_bg = Make("Camera_Background", null, 0, 0, 100);
		Cam(camera_bg);
		camera_bg.GetComponent<Camera>().backgroundColor = PigManager.BG_COLOR[0];
		GameObject camera_ui = Make("CameraUI", null);
		Cam(camera_ui);
		Make("view", camera_ui.transform, 0, 0, 10).AddComponent<SpriteRenderer>();
		GameObject snow = Make("Camera_Snow", null);
		Cam(snow);
		Make("snow", snow.transform).AddComponent<ParticleSystem>();

		GameObject character = Make("Character", null);
		character.AddComponent<PigManager>();
		character.AddComponent<ZOrderManager>();
		Audio(character, 1, "se/tab");
		GameObject camera = Make("Camera", character.transform);
		camera.tag = "MainCamera";
		camera.transform.localScale = new Vector3(1 / PIXELS, 1 / PIXELS, 1 / PIXELS);
		Cam(camera);
		Transform view = Make("View", camera.transform).transform;

		UI(view);
		PlayArea(view);
		SS(view, "touch", "root");
		Make("AREA_LIMIT_L_TOP", view).AddComponent<AreaLimit>();
		Make("AREA_LIMIT_R_BOTTOM", view).AddComponent<AreaLimit>();
		Status(view);
		Meal(view);
		Setting(view);
		Collection(view);
		Pigs(view);

		Make("GenericTarget", view).AddComponent<GenericTarget>();
		GameObject food = Make("Food", view);
		food.AddComponent<Food>();
		Circle(food, 20, "FOOD", true);
		Body(food);
		SS(food.transform, "food", "root");
		Text(Make("add_point_food", view, 0, 100));
		for (int i = 0; i < 3; i++) Text(Make("add_point", view, 0, 150));

		GameObject balloon = Make("Balloon", view, 150, 300);
		balloon.AddComponent<Balloon>();
		Circle(balloon, 30, "ITEM", false);
		Audio(balloon, 1, "se/balloon");
		SS(balloon.transform, "balloon", "parts");
		SS(balloon.transform, "balloon_shadow", "shadow");
		SS(balloon.transform, "balloon_shadow", "shadow");
		string[] boxes = { "PresentBox", "InterstitialBox", "GiftBox" };
		for (int i = 0; i < boxes.Length; i++)
		{
			GameObject box = Box(view, boxes[i], -100 + 100 * i, 200);
			Body(box);
			SS(box.transform, "balloon_mini", "root balloon_mini", 0, 50);
			Make("happy_text", box.transform, 0, 50).AddComponent<TextMesh>();
		}

		Friends(view);
		for (int i = 0; i < 5; i++)
		{
			GameObject bf = Make("Butterfly_" + (i + 1), view, 200, 300);
			bf.AddComponent<Butterfly>();
			GameObject col = Make("collider", bf.transform);
			Circle(col, 15, "TARGET", true);
			col.AddComponent<GenericCollider>();
			SS(bf.transform, "butterfly", "roor shadow");
		}
		for (int i = 0; i < 30; i++)
		{
			GameObject fl = Make("Flower_" + (i + 1), view, -225 + (i % 6) * 90, 420 - (i / 6) * 130);
			fl.AddComponent<Flower>();
			Circle(fl, 20, "Default", true);
			SS(fl.transform, "flower", "root");
		}
		for (int i = 0; i < 6; i++)
		{
			Vector3 p = PigManager.gTREE_POS[0, i];
			GameObject tr = Make("Tree_" + (i + 1), view, p.x, p.y, p.z);
			tr.AddComponent<Tree>();
			SS(tr.transform, "front/tree", "root/tree");
		}
		float[,] holes = { { -180, -180 }, { 180, -180 }, { 0, 380 } };
		for (int i = 0; i < holes.GetLength(0); i++)
		{
			GameObject hole = Make("Hole", view, holes[i, 0], holes[i, 1]);
			hole.AddComponent<Hole>();
			Circle(hole, 30, "Default", true);
			SS(hole.transform, "item_hole", "hole_frame hole_floor hole_bottom");
			SS(hole.transform, "item_hole", "hole_frame hole_floor hole_bottom");
		}
		for (int i = 0; i < 3; i++)
		{
			GameObject happy = Make("Happy", view, 0, 200);
			Circle(happy, 25, "Default", true);
			Body(happy);
			Audio(happy, 1, "se/happy");
			happy.AddComponent<Happy>();
			AddParts(happy.AddComponent<Script_SpriteStudio_Root>().transform, "root");
		}
		GameObject op = Make("OpButton", view, 0, -100);
		op.AddComponent<OpButton>();
		Script_SpriteStudio_Root op_ss = SS(op.transform, "status_button", "parts");
		op_ss.AnimationPlay(op_ss.IndexGetAnimation("run"), 0, 0, 1, Script_SpriteStudio_Root.PlayStyle.NORMAL, null, 0, "_start", 0);    // its animation as the scene sets it, from the start
		op.SetActive(false);
	}

	//---------------------------------------------------------------------------------------------------------
	// the prefabs Resources.Load and Instantiate need

	static void Prefabs()
	{
		GameObject title = Make("Title", null);
		title.AddComponent<Title>();
		Audio(title, 2, "se/title");
		for (int i = 0; i < 9; i++) SS(title.transform, "openning_text", "parts shadow");
		Resources.Add("prefab/Title", title);

		GameObject voice = Make("Voice", null);
		voice.AddComponent<TextMesh>();
		Audio(voice, 1, "se/voice");
		voice.AddComponent<Voice>();
		Make("cn", voice.transform).AddComponent<SpriteRenderer>();
		Resources.Add("prefab/Voice", voice);
		for (int i = 0; i < 37; i++) Resources.Add("img/cn_text/" + i, new Sprite("img/cn_text_" + i));    // the Chinese lines' texts, the last one blank

		GameObject skip = Make("Skip", null);
		skip.layer = LayerMask.NameToLayer("UI");
		skip.AddComponent<SpriteRenderer>();
		skip.AddComponent<BoxCollider2D>().size = new Vector2(80, 40);
		skip.AddComponent<Skip>();
		Resources.Add("prefab/Skip", skip);

		Prefab<Effect>("Effect");
		Prefab<EffectMaster>("EffectMaster");
		Prefab<EffectCharacter>("EffectCharacter");
		Prefab<EffectTouch>("EffectTouch");
		Prefab<EffectGift>("EffectGift");
		foreach (string p in new[] { "EffectHappy", "EffectHappy2", "EffectHappyPoint", "EffectHappyPointS", "EffectDrops" })
			Prefab<ParticleSystem>(p);
	}

	static void Prefab<T>(string name) where T : Component
	{
		GameObject go = Make(name, null);
		go.AddComponent<T>();
		Resources.Add("prefab/" + name, go);
	}

	//---------------------------------------------------------------------------------------------------------

	// PlayArea's positions are in View units (its tables, and GetPlayPos read them back as View-local), so it is under View
	static void PlayArea(Transform view)
	{
		GameObject pa = Make("PlayArea", view);
		pa.AddComponent<PlayArea>();
		float[] lx = { -119, -79, -39, 1, 41, -101, -61, -21, 19, 59 };
		for (int i = 0; i < 10; i++) Labelled(Make("pos_" + (i + 1), pa.transform, lx[i], (i < 5) ? -39 : -71));
		for (int i = 0; i < 12; i++) Labelled(Make("pos_sub_" + (i + 1), pa.transform, -101 + 36 * (i % 4), -211 - 30 * (i / 4)));
		GameObject line = Make("Line", pa.transform, 35, 213);
		for (int i = 0; i < 8; i++) SS(line.transform, "status_label", "parts", -60 + 20 * i, 0);
		AddParts(Make("status_text", line.transform, 0, 30).AddComponent<Script_SpriteStudio_Root>().transform, "parts");
	}

	static void Labelled(GameObject go)
	{
		SS(go.transform, "status_label", "parts");
		SS(go.transform, "status_text", "parts", 0, 20);
	}

	static void UI(Transform view)
	{
		Transform ui = Make("UI", view).transform;
		GameObject hp = Make("HappyPoint", ui, 120, 820);
		Audio(hp, 2, "se/happy_point");
		SS(hp.transform, "bg", "root");
		SS(hp.transform, "line", "root");
		for (int i = 0; i < 12; i++) SS(hp.transform, "status_number", "root", 100 - 18 * i, 0);
		for (int i = 0; i < 2; i++) Text(Make("add_point", hp.transform, 0, -40));
		hp.AddComponent<HappyManager>();
		for (int i = 0; i < 6; i++)
		{
			GameObject icon = Make("Icon_" + (i + 1), ui, -225 + 90 * i, 0);
			icon.AddComponent<Icon>();
			SS(icon.transform, "art/icon", "root/icon root/text");
			SS(icon.transform, "status_button", "parts");
			GameObject col = Make("collider", icon.transform);
			col.layer = LayerMask.NameToLayer("UI");
			col.AddComponent<BoxCollider2D>().size = new Vector2(80, 60);    // clear of the Skip button below Icon_6
		}
	}

	static void Status(Transform view)
	{
		GameObject status = Make("Status", view, 0, -160);
		status.AddComponent<StatusManager>();
		Audio(status, 5, "se/status");
		GameObject ped = Make("Pedestal", status.transform);
		ped.AddComponent<Pedestal>();
		SS(ped.transform, "status_button", "parts");
		SS(ped.transform, "status_text", "parts");
		Transform pline = Make("Line", ped.transform).transform;
		for (int i = 0; i < 3; i++) SS(pline, "status_label", "parts", -100 + 100 * i, 0);

		Transform ca = Make("CharacterArea", status.transform, 0, 80).transform;
		Transform la = Make("LevelArea", status.transform, 0, 0).transform;
		Transform na = Make("NodeArea", status.transform, 0, -80).transform;
		for (int i = 0; i < 6; i++)
		{
			Transform cb = Button<CharacterButton>(ca, "CharacterButton", -225 + 90 * i, 0, 80, 60).transform;
			SS(cb, "status_text", "parts");
			SS(cb, "status_label", "parts");
			SS(cb, "status_item", "parts_1 parts_3");
			for (int n = 0; n < 2; n++) SS(cb, "status_number", "parts", 10 - 12 * n, -15);

			Transform lv = Button<LevelButton>(la, "Level", -225 + 90 * i, 0, 80, 60).transform;
			SS(lv, "status_text", "parts");
			SS(lv, "status_item", "parts_1 parts_3");
			for (int n = 0; n < 2; n++) SS(lv, "status_number", "parts", 10 - 12 * n, -15);

			Transform nd = Button<NodeButton>(na, "Node", -225 + 90 * i, 0, 80, 60).transform;
			SS(nd, "status_text", "root");
			SS(nd, "status_label", "root");
			SS(nd, "status_item", "parts_1 parts_3");
			for (int n = 0; n < NodeButton.MAX; n++) SS(nd, "status_number", "root", 30 - 9 * n, -15);
		}
		SS(ca, "status_level_up", "parts");
	}

	static void Meal(Transform view)
	{
		GameObject meal = Button<MealTable>(view, "Meal", 0, -170, 540, 100);
		meal.AddComponent<FoodManager>();
		Audio(meal, 2, "se/button");
		SS(meal.transform, "food_text", "parts", 0, 40);
		Transform line = Make("Line", meal.transform).transform;
		float[,] lines = { { 0, 620 }, { 0, 90 }, { -250, 350 }, { 250, 350 } };    // T, B, L, R: where food may go
		for (int i = 0; i < 4; i++) SS(line, "status_label", "parts", lines[i, 0], lines[i, 1]);
		for (int i = 0; i < 7; i++)
		{
			GameObject f = Make("food", meal.transform, -225 + 75 * i, 0);
			f.layer = LayerMask.NameToLayer("Ignore Raycast");       // found by OverlapPoint, not by the ITEM ray
			f.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
			f.AddComponent<FoodButton>();
			SS(f.transform, "food", "food");
		}
		Button<TableMini>(meal.transform, "Pedestal", 0, -30, 0, 0);
	}

	static void Setting(Transform view)
	{
		GameObject setting = Make("Setting", view, 0, -160);
		setting.AddComponent<SettingManager>();
		Audio(setting, 2, "se/button");
		string[] names = { "Volume", "Review", "Recommend", "Alpaca", "LangEn", "LangJa", "LangKo", "LangCn" };
		for (int i = 0; i < names.Length; i++)
			SS(Button<SettingButton>(setting.transform, names[i], -180 + 120 * (i % 4), (i < 4) ? 60 : -20, 100, 60).transform,
				"setting_text", "parts");
		SS(Button<DlButton>(setting.transform, "DL", 180, -100, 100, 60).transform, "setting_text", "parts");
		GameObject optout = Make("optout", setting.transform, -120, -100);
		optout.AddComponent<ExObject>();
		Collider(optout.AddComponent<BoxCollider2D>(), "ITEM").size = new Vector2(100, 40);
		optout.AddComponent<SpriteRenderer>();     // a plain image: nothing animates it
		for (int i = 0; i < 4; i++) SS(setting.transform, "setting_text", "parts", -180 + 120 * i, 100);
	}

	static void Collection(Transform view)
	{
		GameObject col = Make("Collection", view, 0, -160);
		col.AddComponent<CollectionManager>();
		Audio(col, 2, "se/button");
		for (int i = 0; i < 10; i++)
		{
			GameObject ped = Button<TableMini>(col.transform, "Pedestal_" + (i + 1), -216 + 108 * (i % 5), 40 - 90 * (i / 5), 90, 80);
			Box(ped.transform, "PresentBox", 0, 10);
		}
		SS(col.transform, "collection_text", "parts", 0, 100);
	}

	// a present box: PresentBox on ITEM, its sprites and sounds, and the gift effect (PresentBox._effect_prefab)
	static GameObject Box(Transform parent, string name, float x, float y)
	{
		GameObject box = Make(name, parent, x, y);
		Collider(box.AddComponent<BoxCollider2D>(), "ITEM", true).size = new Vector2(60, 60);
		Audio(box, 2, "se/box");
		box.AddComponent<PresentBox>()._effect_prefab = Resources.Load<EffectGift>("prefab/EffectGift");
		SS(box.transform, "present_ribbon", "ribbon");
		SS(box.transform, "present_box_front", "root");
		SS(box.transform, "present_box_back", "box");
		SS(box.transform, "present_box_shadow", "shadow");
		return box;
	}

	//---------------------------------------------------------------------------------------------------------
	// the sow, her colliders, and the piglets

	static void Pigs(Transform view)
	{
		GameObject sow = Make("ParentPig", view, 0, 60);
		Audio(sow, 2, "se/parent_oink");
		sow.AddComponent<Feelings>();
		sow.AddComponent<ParentPig>().running = true;     // set in the scene: nothing in the scripts sets it, and only Footprint reads it
		Body(sow);
		PigSprites(sow.transform, "parent", 1f);
		SS(sow.transform, "shadow/shadow_parent", "shadow_L shadow_M shadow_S");
		SS(sow.transform, "upper/shadow/shadow_parent", "shadow_L shadow_M shadow_S");
		SS(sow.transform, "feelings", "feelings", 0, 120);
		Footprints(sow);
		GameObject boobs = Make("boobs", sow.transform, 0, 30);
		boobs.AddComponent<Boobs>();
		for (int i = 0; i < (int)Boobs.ePOS.MAX; i++) SS(boobs.transform, "boob_" + (i + 1), "parts", -50 + 20 * (i % 5), -10 * (i / 5));
		// PigCollider places, turns and scales the collider per pose (x about 0.6-1.0, y 1.2-1.9), so the box is a
		// square about the pivot; at 60 the sitting sow leaves the stone circle places and the peek-in row clear
		GameObject col = Make("collider", sow.transform);
		Collider(col.AddComponent<BoxCollider2D>(), "PARENT", true).size = new Vector2(60, 60);
		col.AddComponent<PigCollider>();
		GameObject core = Make("core", col.transform);
		Collider(core.AddComponent<BoxCollider2D>(), "PARENT_CORE", true).size = new Vector2(42, 38);
		float[,] ob = { { -70, 35 }, { 70, 35 }, { -70, -35 }, { 70, -35 } };
		for (int i = 0; i < 4; i++)
			Collider(Make("obstacle_" + (i + 1), core.transform, ob[i, 0], ob[i, 1]).AddComponent<BoxCollider2D>(), "PARENT_CORE", true)
				.size = new Vector2(20, 20);
		Collider(Make("flat", col.transform, 0, 40).AddComponent<BoxCollider2D>(), "PARENT", true).size = new Vector2(180, 40);
		Collider(Make("collider_L", sow.transform, -90, 60).AddComponent<BoxCollider2D>(), "PARENT", true).size = new Vector2(60, 80);
		Collider(Make("collider_R", sow.transform, 90, 60).AddComponent<BoxCollider2D>(), "PARENT", true).size = new Vector2(60, 80);
		foreach (string f in new[] { "collider_forefoot_L", "collider_forefoot_R", "collider_backfoot_L", "collider_backfoot_R" })
			Collider(Make(f, view).AddComponent<BoxCollider2D>(), "PARENT", true).size = new Vector2(20, 20);

		for (int i = 0; i < 10; i++)
		{
			GameObject lp = Make("LittlePig_" + (i + 1), view, -135 + 30 * i, -20);
			Audio(lp, 2, "se/oink_1");
			lp.AddComponent<Feelings>();
			lp.AddComponent<LittlePig>();
			Body(lp);
			GameObject lc = Make("collider", lp.transform);
			BoxCollider2D box = Collider(lc.AddComponent<BoxCollider2D>(), "LITTLE_PIG_" + (i + 1), true);
			box.size = new Vector2(50, 36);
			box.offset = new Vector2(0, 18);
			lc.AddComponent<PigCollider>();
			PigSprites(lp.transform, "child", 0.35f);
			SS(lp.transform, "shadow_child", "Shadow");
			SS(lp.transform, "upper/shadow_child", "Shadow shadow_1 shadow_2 shadow_3 shadow_4");
			SS(lp.transform, "feelings", "feelings", 0, 50);
			Footprints(lp);
		}
	}

	// lower/<name> and upper/<name>: SpriteStudio roots with the pig's part tree
	static void PigSprites(Transform pig, string name, float scale)
	{
		foreach (string half in new[] { "lower", "upper" })
		{
			Transform root = SS(pig, half + "/" + name, "").transform;
			for (int i = 0; i < PIG_PARTS.GetLength(0); i++)
			{
				string path = (string)PIG_PARTS[i, 0];
				int cut = path.LastIndexOf('/');
				Transform parent = (cut < 0) ? root : root.Find(path.Substring(0, cut));
				Make(path.Substring(cut + 1), parent, -(float)PIG_PARTS[i, 1] * scale, (float)PIG_PARTS[i, 2] * scale);    // the art faces left (Utils.TurnTo keeps LEFT unflipped): head on -x
			}
		}
	}

	static void Friends(Transform view)
	{
		foreach (Friend f in FRIENDS)
		{
			for (int i = 0; i < f.count; i++)
			{
				GameObject go = Make(f.prefix + "_" + (i + 1), view, -150 + 45 * i, -150);
				Audio(go, 1, "se/" + f.prefix.ToLower());
				if (i == 0 || f.prefix != "Chick" && f.prefix != "Duck") go.AddComponent<Feelings>();
				switch (f.prefix)
				{
					case "Chick": go.AddComponent<Chick>(); break;
					case "Duck": go.AddComponent<Duck>(); break;
					case "Penguin": go.AddComponent<Penguin>(); break;
					case "Rabbit": go.AddComponent<Rabbit>(); break;
					default: go.AddComponent<Bambi>(); break;
				}
				Body(go);
				GameObject col = Make("collider", go.transform);
				string layer = (i == 0) ? f.leader_layer : f.layer;
				if (f.radius > 0) Circle(col, f.radius, layer, true);
				else Collider(col.AddComponent<BoxCollider2D>(), layer, true).size = new Vector2(40, 30);    // Bambi's box
				col.AddComponent<GenericCollider>();
				foreach (string s in (i == 0) ? f.first : f.others)
				{
					int colon = s.IndexOf(':');
					SS(go.transform, s.Substring(0, colon), s.Substring(colon + 1));
				}
				if (go.GetComponent<Feelings>() != null) SS(go.transform, "feelings", "feelings", 0, 40);
				if (f.prefix == "Penguin") Footprints(go);
			}
		}
	}

	// the winter footprints left behind a walker: Footprint and its pool of foot_print roots
	static void Footprints(GameObject go)
	{
		for (int i = 0; i < 4; i++) SS(go.transform, "foot_print", "root");
		go.AddComponent<Footprint>();
	}

	//---------------------------------------------------------------------------------------------------------
	// helpers

	// a child (or a root when parent is null) at a local position, scale 1
	public static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localScale = new Vector3(1, 1, 1);
		return go;
	}

	// a SpriteStudio root at path (intermediate objects made as needed) with its parts: space-separated paths
	static Script_SpriteStudio_Root SS(Transform parent, string path, string parts, float x = 0, float y = 0)
	{
		string[] names = path.Split('/');
		for (int i = 0; i < names.Length - 1; i++)
		{
			Transform t = parent.Find(names[i]);
			parent = (t != null) ? t : Make(names[i], parent).transform;
		}
		Script_SpriteStudio_Root root = Make(names[names.Length - 1], parent, x, y).AddComponent<Script_SpriteStudio_Root>();
		AddParts(root.transform, parts);
		return root;
	}

	static void AddParts(Transform root, string parts)
	{
		foreach (string p in parts.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			Transform t = root;
			foreach (string n in p.Split('/'))
			{
				Transform c = t.Find(n);
				t = (c != null) ? c : Make(n, t).transform;
			}
		}
	}

	// a Table: three status_button sprites (surface, side, shadow) and a BoxCollider2D on ITEM (none if w is 0)
	static GameObject Button<T>(Transform parent, string name, float x, float y, float w, float h) where T : Component
	{
		GameObject go = Make(name, parent, x, y);
		if (w > 0) Collider(go.AddComponent<BoxCollider2D>(), "ITEM").size = new Vector2(w, h);
		for (int i = 0; i < 3; i++) SS(go.transform, "status_button", "parts", 0, -4 * i);
		go.AddComponent<T>();
		return go;
	}

	static T Collider<T>(T c, string layer, bool trigger = false) where T : Collider2D
	{
		c.gameObject.layer = LayerMask.NameToLayer(layer);
		c.isTrigger = trigger;
		return c;
	}

	static void Circle(GameObject go, float r, string layer, bool trigger)
	{
		Collider(go.AddComponent<CircleCollider2D>(), layer, trigger).radius = r;
	}

	// a kinematic body, so that its triggers report (a Rigidbody2D is on the moving objects in Unity too)
	static void Body(GameObject go)
	{
		go.AddComponent<Rigidbody2D>().isKinematic = true;
	}

	static void Audio(GameObject go, int n, string clip)
	{
		for (int i = 0; i < n; i++) go.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load(clip + (n > 1 ? "_" + i : ""));
	}

	static void Text(GameObject go)
	{
		go.AddComponent<TextMesh>();
		go.AddComponent<AddPointText>();
	}

	static void Cam(GameObject go)
	{
		go.AddComponent<Camera>().orthographicSize = ORTHO;
	}
}
