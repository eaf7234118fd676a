using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The match-3 board of the play scene. Reset builds the 9x9 board of a level (its panels and
/// pieces; an empty panel is a hole) and fills it with jewels of the level's colours. A swipe
/// swaps two pieces when that makes a line of three or more of one colour, and is undone
/// otherwise; matches clear, pieces fall and new ones come in from the top, each cleared jewel
/// scoring more in a cascade. The game is won when the level's goals are met, and lost when the
/// moves (or the time) run out.
/// </summary>
public class GameManager : MonoBehaviour
{
	public const int Width = 9, Height = 9;
	/// <summary>Score for each cleared jewel; a cascade multiplies it by its step.</summary>
	public const int ScorePerPiece = 20;
	/// <summary>Bonus for each move (or second) left at a win.</summary>
	public const int BonusPerMove = 100;
	/// <summary>Moves an extra-move booster or a paid continue gives.</summary>
	public const int ExtraMoves = 5;

	static bool equipBomb, equipExtraMove, equipRainbow;

	Board[,] boards;
	readonly System.Random random = new System.Random();

	public float Size = 0.78f;
	public PieceDefinition[] PieceTypes;
	public PanelDefinition[] PanelTypes;

	public Data.Level CurrentLevel { get; private set; }
	public JMF_GAMESTATE State { get; private set; }
	public GAMEOVER_REASON GameoverReason { get; private set; }
	public int Moves { get; private set; }
	public int AllowedMoves { get; private set; }
	public float PlayTime { get; private set; }
	public long Score { get; private set; }
	public int Grade { get; private set; }
	public int CountinueCount { get; set; }
	public List<int> colorIndices = new List<int>();

	public int ShadedCount, SnowCount, PenguinMatchCount, YetiHealth, CakeCount, ChameleonCount, PieMatchCount;
	public int[] BlockerCounts = new int[(int)BLOCKER_TYPE.END];
	public int[] JewelMatchCounts = new int[6];
	public int[] TreasureCounts = new int[6];
	public int[] SpecialMatchCounts = new int[(int)SJ_COMBINE_TYPE.END];

	public Board this[int x, int y] { get { return boards[x, y]; } }
	public Board this[Point p] { get { return boards[p.x, p.y]; } }
	public IEnumerable<Board> Boards { get { return boards.Cast<Board>(); } }

	/// <summary>The boosters taken into the next game (or a continue): bomb lollipop, extra
	/// moves, rainbow.</summary>
	public static void EquipItems(bool bomb, bool extraMove, bool rainbow)
	{
		equipBomb = bomb;
		equipExtraMove = extraMove;
		equipRainbow = rainbow;
	}

	public static void EquipItems(BOOST_ITEM_TYPE type, bool on)
	{
		switch (type)
		{
			case BOOST_ITEM_TYPE.BOMB_LOLLIPOP: equipBomb = on; break;
			case BOOST_ITEM_TYPE.EXTRA_MOVE: equipExtraMove = on; break;
			case BOOST_ITEM_TYPE.RAINBOW: equipRainbow = on; break;
		}
	}

	void Awake()
	{
		// Piece and panel kinds by the numbers of the level files (README); a number with no kind
		// of its own plays as a jewel or a plain cell.
		var normal = gameObject.AddComponent<NormalPiece>();
		PieceTypes = Enumerable.Repeat<PieceDefinition>(normal, 35).ToArray();
		PieceTypes[5] = gameObject.AddComponent<Collect04Piece>();
		PieceTypes[6] = gameObject.AddComponent<Collect05Piece>();
		PieceTypes[7] = gameObject.AddComponent<ChameleonPiece>();
		var blocks = new[] { "TimeBomb", "Mystery", "ChocolateCaramel", "CollectPenguin", "Glazed", null, "IcePop", "IcecreamCone", null, null, null, "Jollyfish", "SpiralSnow", "SugarCookie" };
		for (int i = 0; i < blocks.Length; i++)
		{
			if (blocks[i] == null) continue;
			var block = gameObject.AddComponent<PieceDefinition>();
			block.moldName = blocks[i];
			PieceTypes[8 + i] = block;
		}
		var basic = gameObject.AddComponent<BasicPanel>();
		PanelTypes = Enumerable.Repeat<PanelDefinition>(basic, 56).ToArray();
		PanelTypes[1] = gameObject.AddComponent<EmptyPanel>();
		PanelTypes[2] = gameObject.AddComponent<JamJarPanel>();
		PanelTypes[3] = gameObject.AddComponent<LavaCakePlatePanel>();
		PanelTypes[4] = gameObject.AddComponent<SwitchPanel>();
		var visuals = new[] { "SnowmanPanel", "CagePanel", "ColorIcingPanel" };
		for (int i = 0; i < visuals.Length; i++)
		{
			var blocker = gameObject.AddComponent<BlockerPanel>();
			blocker.visualName = visuals[i];
			PanelTypes[5 + i] = blocker;
		}
		if (EffectManager.ins == null) gameObject.AddComponent<EffectManager>();
		boards = new Board[Width, Height];
		for (int x = 0; x < Width; x++)
			for (int y = 0; y < Height; y++)
				boards[x, y] = new Board(this, x, y);
	}

	/// <summary>Builds the board of the level and raises OnGameReady. forceSeed plays the same
	/// board again for the same level.</summary>
	public void Reset(Data.Level level, bool forceSeed)
	{
		StopAllCoroutines();
		CurrentLevel = level;
		State = JMF_GAMESTATE.READY;
		GameoverReason = GAMEOVER_REASON.NONE;
		Moves = 0;
		PlayTime = 0;
		Score = 0;
		Grade = 0;
		AllowedMoves = level.allowedMoves;
		ShadedCount = SnowCount = PenguinMatchCount = CakeCount = ChameleonCount = PieMatchCount = 0;
		YetiHealth = level.iscaveBossGame ? level.cavebossHealth : 0;
		BlockerCounts = new int[(int)BLOCKER_TYPE.END];
		JewelMatchCounts = new int[6];
		TreasureCounts = new int[6];
		SpecialMatchCounts = new int[(int)SJ_COMBINE_TYPE.END];

		var weights = (level.StraightFailCount > 4 && level.easyProbability != null && level.easyProbability.Length > 0) ? level.easyProbability : level.normalProbability;
		colorIndices = Enumerable.Range(0, 6).Where(c => weights == null || weights.Length == 0 ? c < 5 : c < weights.Length && weights[c] > 0).ToList();
		if (colorIndices.Count < 3) colorIndices = Enumerable.Range(0, 5).ToList();

		foreach (var b in Boards)
		{
			RemovePiece(b);
			if (b.Panel != null && b.Panel.Visual != null) BMPool.Abandon(b.Panel.Visual.gameObject);
			int i = b.Y * Width + b.X;
			var pnd = PanelTypes[Number(level.panels, i, PanelTypes.Length)];
			b.Panel = new BoardPanel(b, pnd);
			b.Panel.Info = pnd.MakeInfo(b.Panel, level.panelInfos != null && i < level.panelInfos.Length ? level.panelInfos[i] : "");
			if (pnd.VisualName != null) ShowPanel(b);
		}
		foreach (var b in Boards)
		{
			if (!b.Panel.IsFillable()) continue;
			int n = Number(level.pieces, b.Y * Width + b.X, PieceTypes.Length);
			var pd = PieceTypes[n];
			MakePiece(b, pd, pd.IsMatchable ? SafeColor(b, -1) : 0);
		}
		if (!HasPossibleMove()) Shuffle();
		ShowBound();

		if (JMFRelay.OnGameReady != null) JMFRelay.OnGameReady();
		if (JMFRelay.OnChangeScore != null) JMFRelay.OnChangeScore(0);
	}

	// The board's outline, round the cells that are part of it.
	void ShowBound()
	{
		var bound = transform.Find("Bound");
		var dash = bound == null ? null : bound.GetComponent<DashBound>();
		if (dash == null) return;
		dash.blockScale = Size;
		dash.SetBlockPositions(Boards.Where(b => !(b.PND is EmptyPanel)).Select(b => new Point(b.X, Height - 1 - b.Y)).ToArray());
	}

	static int Number(int[] numbers, int index, int count)
	{
		int n = numbers != null && index < numbers.Length ? numbers[index] : 0;
		return n >= 0 && n < count ? n : 0;
	}

	void ShowPanel(Board b)
	{
		var go = BMPool.GetItem(b.PND.VisualName, transform);
		go.transform.localPosition = b.LocalPosition + new Vector3(0, 0, 1);
		b.PND.Show(b.Panel, go);
		if (b.PND is LavaCakePlatePanel && ((LavaCakePlatePanel.Info)b.Panel.Info).Index == 0) CakeCount++;
	}

	/// <summary>A broken panel leaves a plain cell, which fills from above; it counts as a blocker
	/// of its type.</summary>
	public void BreakPanel(BoardPanel panel, BLOCKER_TYPE type)
	{
		BlockerCounts[(int)type]++;
		var visual = panel.Visual;
		panel.PND = PanelTypes[0];
		panel.Visual = null;
		if (visual != null) StartCoroutine(CoAbandon(visual.gameObject, 0.3f));
	}

	IEnumerator CoAbandon(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		BMPool.Abandon(go);
	}

	/// <summary>A baked lava cake's pieces are in: the board plays on from them.</summary>
	public void CakeBaked()
	{
		Settle(1);
		CheckEnd();
	}

	/// <summary>Starts play, with the boosters taken into it.</summary>
	public void StartGame()
	{
		State = JMF_GAMESTATE.PLAY;
		ApplyEquippedItems();
		if (JMFRelay.OnGameStart != null) JMFRelay.OnGameStart();
	}

	void ApplyEquippedItems()
	{
		if (equipExtraMove)
		{
			if (CurrentLevel.isTimerGame) PlayTime = Mathf.Max(0, PlayTime - ExtraMoves * 3);
			else AllowedMoves += ExtraMoves;
		}
		if (equipBomb) PlaceSpecial(SJ_COMBINE_TYPE.BOMB);
		if (equipRainbow) PlaceSpecial(SJ_COMBINE_TYPE.FIVE_COLOR);
		EquipItems(false, false, false);
	}

	// A booster lollipop goes off on a random jewel as the game starts: a bomb clears the 3x3
	// round it, a rainbow every jewel of its colour.
	void PlaceSpecial(SJ_COMBINE_TYPE type)
	{
		var jewels = Boards.Where(b => b.IsFilled && b.PD.IsMatchable).ToList();
		if (jewels.Count == 0) return;
		var at = jewels[random.Next(jewels.Count)];
		var cleared = type == SJ_COMBINE_TYPE.BOMB
			? Boards.Where(b => Math.Abs(b.X - at.X) <= 1 && Math.Abs(b.Y - at.Y) <= 1 && b.IsFilled && b.PD.IsMatchable).ToList()
			: jewels.Where(b => b.Piece.ColorIndex == at.Piece.ColorIndex).ToList();
		SpecialMatchCounts[(int)type]++;
		Clear(new HashSet<Board>(cleared), 1);
		Settle(2);
	}

	public void Pause()
	{
		if (State == JMF_GAMESTATE.PLAY) State = JMF_GAMESTATE.PAUSE;
	}

	public void Resume()
	{
		if (State == JMF_GAMESTATE.PAUSE) State = JMF_GAMESTATE.PLAY;
	}

	/// <summary>Goes on after a paid continue, with the extra moves it bought.</summary>
	public void ContinueGame()
	{
		GameoverReason = GAMEOVER_REASON.NONE;
		if (!equipExtraMove) EquipItems(false, true, false);
		State = JMF_GAMESTATE.PLAY;
		ApplyEquippedItems();
	}

	/// <summary>Ends the game; quitting raises nothing, any other reason is a loss.</summary>
	public void EndGame(GAMEOVER_REASON reason)
	{
		GameoverReason = reason;
		State = JMF_GAMESTATE.GAMEOVER;
		StopAllCoroutines();
		if (reason != GAMEOVER_REASON.QUIT) GameOver(false);
	}

	void Update()
	{
		if (State != JMF_GAMESTATE.PLAY || CurrentLevel == null || !CurrentLevel.isTimerGame) return;
		PlayTime += Time.deltaTime;
		if (PlayTime >= CurrentLevel.givenTime) OutOfMoves();
	}

	public int RemainingMoves
	{
		get { return CurrentLevel.isTimerGame ? Mathf.Max(0, Mathf.CeilToInt(CurrentLevel.givenTime - PlayTime)) : Mathf.Max(0, AllowedMoves - Moves); }
	}

	#region Pieces
	public GamePiece MakePiece(Board b, PieceDefinition pd, int colorIndex)
	{
		var piece = new GamePiece { PD = pd, ColorIndex = colorIndex, Owner = b };
		var mold = pd.GetMold(colorIndex);
		piece.GO = BMPool.GetItem(mold.name, transform);
		piece.GO.transform.localPosition = b.LocalPosition;
		var block = piece.GO.GetComponent<Block>();
		if (block != null) block.Owner = piece;
		var tracker = piece.GO.GetComponent<PieceTracker>() ?? piece.GO.AddComponent<PieceTracker>();
		tracker.Piece = piece;
		tracker.enabled = true;
		b.Piece = piece;
		pd.OnMade(piece);
		return piece;
	}

	public void RemovePiece(Board b)
	{
		if (b.Piece == null) return;
		if (b.Piece.GO != null) BMPool.Abandon(b.Piece.GO);
		b.Piece = null;
	}

	void Place(GamePiece piece, Board b)
	{
		b.Piece = piece;
		piece.Owner = b;
		if (piece.GO != null) piece.GO.transform.localPosition = b.LocalPosition;
	}

	public int GetRandomColorIndex(int exclude)
	{
		var colors = colorIndices.Where(c => c != exclude).ToList();
		return colors[random.Next(colors.Count)];
	}

	// A colour, other than the one excluded, that makes no line with the pieces round the cell.
	int SafeColor(Board b, int exclude)
	{
		var colors = colorIndices.Where(c => c != exclude && Run(b, c, -1, 0) + Run(b, c, 1, 0) < 2 && Run(b, c, 0, -1) + Run(b, c, 0, 1) < 2).ToList();
		return colors.Count > 0 ? colors[random.Next(colors.Count)] : GetRandomColorIndex(exclude);
	}

	// How many pieces of the colour follow the cell in the direction.
	int Run(Board b, int color, int dx, int dy)
	{
		int n = 0;
		for (int x = b.X + dx, y = b.Y + dy; x >= 0 && y >= 0 && x < Width && y < Height && SameColor(boards[x, y], color); x += dx, y += dy) n++;
		return n;
	}
	#endregion

	#region Play
	/// <summary>The player's swipe of a piece toward a neighbour: true when the swap stood.</summary>
	public bool Swipe(GamePiece piece, JMF_DIRECTION direction)
	{
		if (State != JMF_GAMESTATE.PLAY || piece.Owner == null) return false;
		int x = piece.Owner.X, y = piece.Owner.Y;
		switch (direction)
		{
			case JMF_DIRECTION.UP: y--; break;
			case JMF_DIRECTION.DOWN: y++; break;
			case JMF_DIRECTION.LEFT: x--; break;
			case JMF_DIRECTION.RIGHT: x++; break;
		}
		if (x < 0 || y < 0 || x >= Width || y >= Height) return false;
		var a = piece.Owner;
		var b = boards[x, y];
		if (!b.IsFilled || !a.PD.IsSwappable || !b.PD.IsSwappable) return false;

		Swap(a, b);
		var matched = FindMatches();
		// The swap stands only when it makes a line through one of the two cells.
		if (!matched.Contains(a) && !matched.Contains(b))
		{
			Swap(a, b);
			BMSoundHelper.Play("change_block");
			return false;
		}
		Moves++;
		if (JMFRelay.OnPlayerMove != null) JMFRelay.OnPlayerMove();
		Clear(matched, 1);
		Settle(2);
		ChangeChameleons();
		CheckEnd();
		return true;
	}

	// After each move every chameleon takes its next colour, one that makes no line.
	void ChangeChameleons()
	{
		foreach (var b in Boards)
		{
			if (!b.IsFilled || !(b.PD is ChameleonPiece)) continue;
			var chameleon = b.Piece.GO.GetComponent<Chameleon>();
			chameleon.NextIndex = SafeColor(b, b.Piece.ColorIndex);
			b.Piece.ColorIndex = chameleon.NextIndex;
			chameleon.ChangeColor(chameleon.NextIndex);
		}
	}

	void Swap(Board a, Board b)
	{
		var pa = a.Piece;
		var pb = b.Piece;
		Place(pb, a);
		Place(pa, b);
	}

	/// <summary>Every cell in a line of three or more jewels of one colour.</summary>
	public HashSet<Board> FindMatches()
	{
		var found = new HashSet<Board>();
		for (int y = 0; y < Height; y++) Scan(found, Enumerable.Range(0, Width).Select(x => boards[x, y]).ToList());
		for (int x = 0; x < Width; x++) Scan(found, Enumerable.Range(0, Height).Select(y => boards[x, y]).ToList());
		return found;
	}

	static void Scan(HashSet<Board> found, List<Board> line)
	{
		int start = 0;
		for (int i = 1; i <= line.Count; i++)
		{
			bool same = i < line.Count && SameColor(line[i - 1], line[i]);
			if (same) continue;
			if (i - start >= 3 && line[start].IsFilled && line[start].PD.IsMatchable)
				for (int k = start; k < i; k++) found.Add(line[k]);
			start = i;
		}
	}

	static bool SameColor(Board a, Board b)
	{
		return a.IsFilled && SameColor(b, a.PD.IsMatchable ? a.Piece.ColorIndex : -1);
	}

	static bool SameColor(Board b, int color)
	{
		return b.IsFilled && b.PD.IsMatchable && b.Piece.ColorIndex == color;
	}

	// Clears the cells, counts what they held toward the goals, hits the panels round them, and
	// scores.
	void Clear(HashSet<Board> cells, int cascade)
	{
		var collected = new int[6];
		foreach (var b in cells)
		{
			if (!b.IsFilled) continue;
			if (b.PD is ChameleonPiece) ChameleonCount++;
			else if (b.PD.IsMatchable)
			{
				JewelMatchCounts[b.Piece.ColorIndex]++;
				collected[b.Piece.ColorIndex]++;
				EffectManager.ins.CrashNormalBlock(b.Position, b.Piece.ColorIndex);
				var point = BMPool.GetItem<BlockPoint>("BlockPoint", transform);
				point.transform.localPosition = b.LocalPosition;
				point.ShowPoint(b.Piece.ColorIndex, ScorePerPiece * cascade);
			}
			b.PD.ShowDestroyEffect(b.Piece, null);
			RemovePiece(b);
			b.Panel.PND.Hit(b.Panel);
			foreach (var n in Neighbours(b))
				if (!cells.Contains(n) && n.Panel.IsDestroyable()) n.Panel.PND.Hit(n.Panel);
		}
		for (int c = 0; c < collected.Length; c++)
			if (collected[c] > 0) QuestHelper.Collect(0, c, collected[c]);
		AddScore(cells.Count * ScorePerPiece * cascade);
		if (cascade > 2) ShowWord((WORD_TYPE)Mathf.Min(cascade - 3, (int)WORD_TYPE.CRAZY));
	}

	void ShowWord(WORD_TYPE word)
	{
		var effect = BMPool.GetItem<WordEffect>("WordEffect", transform);
		effect.transform.localPosition = new Vector3(0, 0, -20);
		effect.ShowWord(word);
	}

	IEnumerable<Board> Neighbours(Board b)
	{
		if (b.X > 0) yield return boards[b.X - 1, b.Y];
		if (b.X < Width - 1) yield return boards[b.X + 1, b.Y];
		if (b.Y > 0) yield return boards[b.X, b.Y - 1];
		if (b.Y < Height - 1) yield return boards[b.X, b.Y + 1];
	}

	// Lets pieces fall, fills from the top, and clears new matches, until the board is still.
	void Settle(int cascade)
	{
		while (true)
		{
			Fall();
			CollectTreasures();
			var matched = FindMatches();
			if (matched.Count == 0) break;
			Clear(matched, cascade++);
		}
		if (!HasPossibleMove())
		{
			Shuffle();
			ShowWord(WORD_TYPE.SHUFFLE);
		}
	}

	void Fall()
	{
		for (int x = 0; x < Width; x++)
		{
			// Each column falls in runs of fillable cells; a hole stops it.
			for (int y = Height - 1; y >= 0; y--)
			{
				var b = boards[x, y];
				if (!b.Panel.IsFillable() || b.IsFilled) continue;
				int above = y - 1;
				while (above >= 0 && boards[x, above].Panel.IsFillable() && !boards[x, above].IsFilled) above--;
				if (above >= 0 && boards[x, above].Panel.IsFillable()) Place(Take(boards[x, above]), b);
				else if (above < 0 || !boards[x, above].Panel.IsFillable())
				{
					var treasure = NextTreasure();
					if (treasure != null) MakePiece(b, treasure, 0);
					else MakePiece(b, PieceTypes[0], GetRandomColorIndex(-1));
				}
			}
		}
	}

	// A treasure comes in from the top while its goal is open and fewer are on the board than
	// it still needs; one at a time.
	TreasurePiece NextTreasure()
	{
		if (!CurrentLevel.isCollectSinkerGame || Boards.Any(b => b.PD is TreasurePiece)) return null;
		return PieceTypes.OfType<TreasurePiece>().Distinct().FirstOrDefault(t => (int)t.Type < CurrentLevel.sinkers.Length && t.CanSpawn());
	}

	GamePiece Take(Board b)
	{
		var p = b.Piece;
		b.Piece = null;
		return p;
	}

	// Treasures that reach the lowest cell of their column are collected.
	void CollectTreasures()
	{
		foreach (var b in Boards.ToList())
		{
			var treasure = b.PD as TreasurePiece;
			if (treasure == null) continue;
			bool bottom = b.Y == Height - 1 || !boards[b.X, b.Y + 1].Panel.IsFillable();
			if (!bottom) continue;
			TreasureCounts[(int)treasure.Type]++;
			treasure.ShowDestroyEffect(b.Piece, null);
			RemovePiece(b);
			Fall();
		}
	}

	public bool HasPossibleMove()
	{
		foreach (var a in Boards)
			foreach (var b in new[] { a.X + 1 < Width ? boards[a.X + 1, a.Y] : null, a.Y + 1 < Height ? boards[a.X, a.Y + 1] : null })
			{
				if (b == null || !a.IsFilled || !b.IsFilled || !a.PD.IsSwappable || !b.PD.IsSwappable) continue;
				Swap(a, b);
				bool any = FindMatches().Count > 0;
				Swap(a, b);
				if (any) return true;
			}
		return false;
	}

	// Deals the jewels out again until the board has a move and no line.
	void Shuffle()
	{
		var cells = Boards.Where(b => b.IsFilled && b.PD is NormalPiece).ToList();
		for (int tries = 0; tries < 100; tries++)
		{
			foreach (var b in cells) RemovePiece(b);
			foreach (var b in cells) MakePiece(b, PieceTypes[0], SafeColor(b, -1));
			if (HasPossibleMove()) return;
		}
	}

	void AddScore(int points)
	{
		Score += points;
		if (JMFRelay.OnChangeScore != null) JMFRelay.OnChangeScore(Score);
		int grade = StarsFor(Score);
		if (grade > Grade)
		{
			Grade = grade;
			if (JMFRelay.OnAchieveStar != null) JMFRelay.OnAchieveStar(Grade);
		}
	}

	int StarsFor(long score)
	{
		var targets = CurrentLevel.scoreToReach ?? new int[0];
		return targets.Count(t => score >= t);
	}
	#endregion

	#region End
	/// <summary>Every goal the level sets is met; a level with none asks for its first star.</summary>
	public bool IsGoalMet()
	{
		bool any;
		bool met = GoalsMet(out any);
		return any ? met : Grade >= 1;
	}

	bool HasGoal()
	{
		bool any;
		GoalsMet(out any);
		return any;
	}

	// Whether the goals the level sets are met, and whether it sets any.
	bool GoalsMet(out bool any)
	{
		var l = CurrentLevel;
		any = l.isClearUnderLayerGame || l.isClearIncreaserGame || l.isClearBlockerGame || l.isClearCageGame
			|| l.isClearFixedMultiBlocker || l.isClearColorMatchBlocker || l.isClearMoveBombGame || l.isClearRandomChangerGame
			|| l.isClearNormalBlockGame || l.isCollectSinkerGame || l.isCollectBoosterGame || l.isClearClimberGame
			|| l.iscaveBossGame || l.isClearBigBlokcerGame || l.isClearChameleonGame || l.isClearMultiColorBlocker;
		return (!l.isClearUnderLayerGame || ShadedCount <= 0)
			&& (!l.isClearIncreaserGame || SnowmanPanel.TotalCount <= 0)
			&& (!l.isClearBlockerGame || Reached(BlockerCounts, l.blockers))
			&& (!l.isClearCageGame || CagePanel.TotalCount <= 0)
			&& (!l.isClearFixedMultiBlocker || SnowCount >= l.fixedMultiBlockerTargetCount)
			&& (!l.isClearColorMatchBlocker || ColorIcingPanel.TotalCount <= 0)
			&& (!l.isClearMoveBombGame || TimeBomb.TotalCount <= 0)
			&& (!l.isClearRandomChangerGame || Mystery.TotalCount <= 0)
			&& (!l.isClearNormalBlockGame || Reached(JewelMatchCounts, l.numToGet))
			&& (!l.isCollectSinkerGame || Reached(TreasureCounts, l.sinkers))
			&& (!l.isCollectBoosterGame || Reached(SpecialMatchCounts, l.specialPieces))
			&& (!l.isClearClimberGame || PenguinMatchCount >= l.climberTargetCount)
			&& (!l.iscaveBossGame || YetiHealth <= 0)
			&& (!l.isClearBigBlokcerGame || CakeCount <= 0)
			&& (!l.isClearChameleonGame || ChameleonCount >= l.chameleonTargetCount)
			&& (!l.isClearMultiColorBlocker || PieMatchCount >= l.multiColorBlockerTargetCount);
	}

	// Each count reaches its target; a target past the counts kept is not checked.
	static bool Reached(int[] counts, int[] targets)
	{
		for (int n = 0; n < targets.Length && n < counts.Length; n++)
			if (counts[n] < targets[n]) return false;
		return true;
	}

	// A level with goals is won as soon as they are met; any level is over when its moves are.
	void CheckEnd()
	{
		if (State != JMF_GAMESTATE.PLAY) return;
		if (HasGoal() && IsGoalMet()) StartCoroutine(CoBonus());
		else if (RemainingMoves <= 0) OutOfMoves();
	}

	void OutOfMoves()
	{
		if (State != JMF_GAMESTATE.PLAY) return;
		if (!HasGoal() && IsGoalMet())
		{
			StartCoroutine(CoBonus());
			return;
		}
		GameoverReason = GAMEOVER_REASON.MOVE;
		State = JMF_GAMESTATE.GAMEOVER;
		GameOver(false);
	}

	// The moves (or seconds) left score a bonus, then the game is won.
	IEnumerator CoBonus()
	{
		State = JMF_GAMESTATE.BONUS;
		if (JMFRelay.OnStartBonus != null) JMFRelay.OnStartBonus();
		ShowWord(WORD_TYPE.BONUS);
		yield return new WaitForSeconds(0.5f);
		int left = RemainingMoves;
		Moves = AllowedMoves;
		AddScore(left * BonusPerMove);
		yield return new WaitForSeconds(0.5f);
		State = JMF_GAMESTATE.GAMEOVER;
		GameOver(true);
	}

	void GameOver(bool win)
	{
		int grade = win ? Mathf.Max(1, Grade) : 0;
		if (JMFRelay.OnGameOver != null)
			foreach (Func<bool, int, int, int> handler in JMFRelay.OnGameOver.GetInvocationList())
				handler(win, grade, (int)Score);
	}
	#endregion
}
