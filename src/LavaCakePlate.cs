/*
 * Panel that owns a LavaCake and, when its durability runs out, turns up to four random normal
 * pieces elsewhere on the board into the level's spreader piece. While enabled it listens to
 * JMFRelay game-ready and player-move events, and each event re-arms canDestroy, so DestroyPanel
 * lowers durability at most once between re-arms. UpdatePanel with index 0 spawns the cake beside
 * the PT.PT cell, and OnDisable returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BMCommon;
using Holoville.HOTween;

public class LavaCakePlate : Panel
{
	/// <summary>
	/// Upper bound on pieces converted each time the cake empties.
	/// </summary>
	private const int CONVERT_COUNT = 4;
	public LavaCake lavaCake;
	private int moveCount;
	private bool canDestroy;

	protected override void Init()
	{
	}

	void OnEnable()
	{
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnPlayerMove += OnPlayerMove;
	}

	void OnDisable()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnPlayerMove -= OnPlayerMove;
		
		// Returning the cake here keeps a disabled plate from leaving its cake on the board.
		if (lavaCake != null) {
			BMPool.Abandon(lavaCake.gameObject);
			lavaCake = null;
		}
	}

    void OnGameReady()
    {
        moveCount = 0;
		canDestroy = true;
    }

    void OnPlayerMove()
    {
		++moveCount;
		canDestroy = true;
    }

    public void SetAvailableDestroy()
    {
    	canDestroy = true;
    }

    public void DestroyPanel(BoardPanel bp, System.Action onComplete)
    {
    	if (canDestroy) {
			// When armed, one hit lowers durability; at zero the conversion runs and calls
			// onComplete itself, otherwise onComplete runs at once, so callers are answered on
			// every path.
			lavaCake.Durability--;

			if (lavaCake.Durability <= 0) {
				StartCoroutine(PerformPower(bp, onComplete));
			} else if (onComplete != null) {
				onComplete();
			}
			canDestroy = false;
		} else if (onComplete != null) {
			onComplete();
		}
    }

	IEnumerator PerformPower(BoardPanel bp, System.Action onComplete)
	{
		// After a half-second pause the durability is refilled to 4, which hides all candies
		// again.
		yield return new WaitForSeconds(0.5f);

		//갯수 리셋
		lavaCake.Durability = 4;

		//타겟 후보군
		Board board = bp.Owner;
		List<Board> targets = new List<Board>();
		List<Board> candidates = new List<Board>();
		// A board qualifies when it is not this plate's own board, is filled with a NormalPiece,
		// and has a BasicPanel or a panel that is destroyable or fillable.
		foreach (Board b in JMFUtils.GM.Boards) {
			if (b == board) continue; //자기 자신일 때
			if (!(b.PND is BasicPanel)
				&& !b.Panel.IsDestroyable()
				&& !b.Panel.IsFillable())
				continue;

			if (!b.IsFilled || !(b.PD is NormalPiece))
				continue;

			candidates.Add(b);
		}

		if (candidates.Count > 0) {
			//타겟 후보지에서 몇개를 뽑아
			int count = 0;
			// The callback returns false once four targets have been added.
			BMTool.ExecuteForEachRandomIndex(0, candidates.Count - 1, i => {
				targets.Add(candidates[i]);
				++count;
				return count < CONVERT_COUNT;
			});
		}
			
		PieceDefinition pd = JMFUtils.GM.PieceTypes[JMFUtils.GM.CurrentLevel.blockSpreaderGeneratePiece];
		int colorIndex = JMFUtils.GM.CurrentLevel.blockSpreaderGenerateColor;

		// A configured color of 6 is replaced by one random color from GetRandomColorIndex(-1),
		// shared by every target.
		if (colorIndex == 6) {
			colorIndex = JMFUtils.GM.GetRandomColorIndex(-1);
		}

		Sequence seq = new Sequence();

		List<GameObject> effects = new List<GameObject>();

		BMSoundHelper.Play("candytree2");

		// Each flying copy starts half its height above the cake, doubles its scale from 0 to 0.55
		// s, moves to its target with z lowered by 10 from 0.1 to 0.7 s, and shrinks back from
		// 0.55 to 0.7 s.
		for (int i = 0, iMax = targets.Count; i < iMax; ++i) {
			GameObject effect = BMPool.GetItem(pd.GetMold (colorIndex).name, lavaCake.transform);
			JMFUtils.autoScalePadded(effect);
			Vector3 targetScale = effect.transform.localScale;

			Vector3 targetPos = targets[i].Position;
			targetPos.z -= 10f;

			effect.transform.localPosition = new Vector3(0f, targetScale.y * 0.5f, -5f);

			effects.Add(effect);

			TweenParms parms = new TweenParms().Prop("localScale", targetScale * 2f).Ease(EaseType.Linear);
			seq.Insert(0f, HOTween.To(effect.transform, 0.55f, parms));

			parms = new TweenParms().Prop("position", targetPos).Ease(EaseType.Linear);
			seq.Insert(0.1f, HOTween.To(effect.transform, 0.6f, parms));

			parms = new TweenParms().Prop("localScale", targetScale).Ease(EaseType.Linear);
			seq.Insert(0.55f, HOTween.To(effect.transform, 0.15f, parms));
		}

		seq.Play();

        //이펙트 진입 딜레이
		yield return new WaitForSeconds(0.7f);

        // The 0.7 s wait matches the end of the tweens; only then are the copies pooled and each
        // target's piece replaced.
        for (int i = 0, iMax = targets.Count; i < iMax; ++i) {
			BMPool.Abandon(effects[i]);
			targets[i].ResetPiece(pd, colorIndex);
        }

		// onComplete fires another half second later.
		yield return new WaitForSeconds(0.5f);

		if (onComplete != null) {
			onComplete();
		}
	}

	public override void UpdatePanel(object _info)
	{
		// Null info is ignored; only Index 0 spawns a cake, replacing any earlier one, placed half
		// a cell right, a fifth of a cell down and 0.1 lower on z from the PT.PT cell.
		if (_info == null) return;
		
		LavaCakePlatePanel.Info info = _info as LavaCakePlatePanel.Info;

		if (info.Index == 0) {
			if (lavaCake != null) {
				BMPool.Abandon(lavaCake.gameObject);
			}

			LavaCake cake = BMPool.GetItem("LavaCake", JMFUtils.GM.transform).GetComponent<LavaCake>();
			lavaCake = cake;
			lavaCake.Durability = 4;

			Vector3 pos = JMFUtils.GM[PT.PT].Position;
			pos.x += JMFUtils.GM.Size * 0.5f;
			pos.y -= JMFUtils.GM.Size * 0.2f;
			pos.z -= 0.1f;

			lavaCake.transform.position = pos;
		}
	}
}
