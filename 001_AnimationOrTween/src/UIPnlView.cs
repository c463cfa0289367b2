using UnityEngine;
using System.Collections.Generic;

// UIPnlView 게임 뷰 기본 UI패널 클래스
public abstract class UIPnlView : MonoBehaviour
{
	/// <summary>
	/// Identifies this panel to UIMgr for the IsTopView checks and HidePanel.
	/// </summary>
	public UI_VIEW viewType;                // UI_VIEW 타입을 선언합니다.

	[HideInInspector]
	protected UIMgr uiMgr;                  // UIMgr 뷰 매니저를 참조합니다.
	[HideInInspector]
	protected UIPanel rootPanel;            // UIPanel 유니티 패널을 참조합니다.

	[HideInInspector]
	protected UIPanel[] panels;             // 유아이 패널 배열

	protected int offsetDepth;              // 오프셋 깊이
	protected int hightDepth = -1;          // 높은 깊이

	// 뷰 생성시 초기화
	public virtual void Show(string dataStr, Dictionary<string, string> options)
	{
		// Init repeats safely here. Each step is guarded, so it only fills what Awake left unset.
		Init();

		UpdatePanelDepthOrder();
	}

	// 숨기기
	public virtual void Hide()
	{
	}

	// 바로 숨기기
	public virtual void HideNow()
	{
		OffPnlView();
	}

	protected virtual void Awake()
	{
		// Shared setup. Subclasses that override Awake must call base.Awake.
		Init();
	}

	// 초기화
	public void Init()
	{
		if (uiMgr == null)
			uiMgr = UIMgr.instance;

		if (rootPanel == null)
			rootPanel = gameObject.GetComponent<UIPanel>();

		// Includes inactive children and is cached once, so panels added later are never shifted.
		if (panels == null)
			panels = gameObject.GetComponentsInChildren<UIPanel>(true);

		// -1 means not yet computed. If every child depth is below 0 it stays -1 and is recomputed
		// on each Init.
		if (hightDepth == -1)
		{
			for (int i = 0; i < panels.Length; i++)
			{
				if (hightDepth < panels[i].depth)
				{
					hightDepth = panels[i].depth;
				}
			}
		}
	}

	/// <summary>
	/// 패널 깊이 순서를 UI매니저에서 추출해서 계산한다.
	/// 매니저에서 depth 값을 요청하면 그것을 기반으로 3을 더해서 3의 단위로 깊이 유지
	/// 해당 스크립트가 붙은 게임오브젝트에 속한 자식 모두의 값을 위에서 추출한 값만큼 더해준다.
	/// </summary>
	protected void UpdatePanelDepthOrder()
	{
		// Example: topPanelDepth 10 gives an offset of 13, so a child at depth 2 becomes 15. Two
		// Shows without an OffPnlView in between add the offset twice.
		offsetDepth = UIMgr.instance.topPanelDepth + 3;

		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].depth += offsetDepth;
		}
	}

	/// <summary>
	/// UpdatePanelDepthOrder 로 변경된 값을 원래 값으로.
	/// 매니저에 알리고 해당 스크립트가 붙은 게임오브젝트에 속한 자식모두의 값을 뺀다.
	/// </summary>
	protected void ReturnDepthOrder()
	{
		// Subtracts the offset saved in Show rather than recomputing it, so depths return to their
		// originals even if the top depth has changed since.
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].depth -= offsetDepth;
		}
	}

	/// <summary>
	/// UI 뷰를 표시하기를 종료. 기능
	/// 표시 순서를 원래대로 되돌리는 기능.
	/// 백스크린을 배경화면을 끄기.
	/// 자기 자신 오브젝트 비활성하기.
	/// </summary>
	protected void OffPnlView()
	{
		ReturnDepthOrder();

		uiMgr.OffBackScreen(false);
		// Depths are restored before deactivating, so the next Show starts from the original
		// values.
		gameObject.SetActive(false);
	}

	// Hight Depth 리턴
	public int GetHighDepth()
	{
		// Captured in Init, so it may predate any depth shift applied by Show.
		return hightDepth;
	}

	// Root Panel의 Depth 리턴
	public int GetRootDepth()
	{
		return rootPanel.depth;
	}

	// 뎁스 오더 설정
	public void SetDepthOrder(int depth)
	{
		rootPanel.depth = depth;
	}
}
