/// <summary>The boss's attacks; the level tools set their odds.</summary>
public enum BOSS_ATTACK_TYPE
{
	LINE_BOMB,
	DOUNUT,
	CAGE,
	PANCAKE_1,
	PANCAKE_2,
	PANCAKE_3,
	PANCAKE_4,
	PANCAKE_5,
	PANCAKE_6,
	MYSTERY_HAT,
	MOVE_BOMB
}
