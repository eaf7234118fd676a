using UnityEngine;

/// <summary>
/// 보드 구성을 위한 공백 블록
/// </summary>
public class JPMEmptyPanel : Panel
{
}
