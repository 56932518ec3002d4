/*
 * Turns a horizontal ScrollRect into pages. CalculateChildrenPositions measures the content
 * against the viewport, stores one content position per page and rebuilds the paginator buttons;
 * Start runs it once if nothing else has. MoveNext, MovePrev and the end of a drag pick one of
 * those positions as LerpDestination and call Changed, which sets ShouldLerp, updates the arrow
 * and page buttons and raises OnPageChanged; Update then eases the content to that position.
 * Starting or continuing a drag clears ShouldLerp, so the lerp does not fight the user.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MyScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

	private int PagesCount = 1;
	public float PagesOffset = 5f;
	[System.NonSerialized]
	public List<Button> PagesLU = new List<Button>();

	public delegate void PageChanged (int Index);
	public PageChanged OnPageChanged;

	private bool ShouldLerp;
	private Vector2 LerpDestination;
	private RectTransform ContentObject;
	private ScrollRect ScrollRect;
	private List<Vector2> ChildrenPositions;

	public Button NextButton;
	public Button PrevButton;

	public bool DisableScrollByDrag;

	// Buttons slider
	public GameObject PaginatorGameObject;
	public Button PaginatorItem;

	// Properties
	public int CurrentPageIndex { get; private set; }

	private void Awake () {
		CurrentPageIndex = 0;
		ScrollRect = GetComponent<ScrollRect> ();
		// With inertia off, the content stops where the drag ends, so the snap lerp starts from
		// that point.
		ScrollRect.inertia = false;
		if (DisableScrollByDrag) {
			ScrollRect.horizontal = false;
			ScrollRect.vertical = false;
		}
		ContentObject = ScrollRect.content;
		// Buttons
		if (NextButton) {
			NextButton.onClick.AddListener (MoveNext);
		}
		if (PrevButton) {
			PrevButton.onClick.AddListener (MovePrev);
		}
	}

	/// <summary>
	/// Set by CalculateChildrenPositions, so Start skips the call when it has already run.
	/// </summary>
	private bool DidCalculateChildrenPositions;

	private void Start () {
		if (!DidCalculateChildrenPositions && GetVisibleChildrenCount () > 0) {
			CalculateChildrenPositions ();
		}
	}

	/// <summary>
	/// Indexes PagesLU for every page, so it expects one paginator button per page, as built in
	/// CalculateChildrenPositions.
	/// </summary>
	private void CheckPagesStatus () {
		for (int i = 0; i < PagesCount; i++) {
			if (i == CurrentPageIndex) {
				PagesLU[i].interactable = true;
			} else {
				PagesLU[i].interactable = false;
			}
		}
	}

	private void CheckButtonsStatus () {
		if (PrevButton) {
			if (CurrentPageIndex > 0) {
				PrevButton.interactable = true;
			} else {
				PrevButton.interactable = false;
			}
		}
		if (NextButton) {
			if (CurrentPageIndex < PagesCount - 1) {
				NextButton.interactable = true;
			} else {
				NextButton.interactable = false;
			}
		}
	}

	private int GetVisibleChildrenCount () {
		int Number = 0;
		if (ContentObject) {
			foreach (Transform child in ContentObject.transform) {
				if (child.gameObject.activeSelf) {
					Number++;
				}
			}
		}
		return Number;
	}

	/// <summary>
	/// Anchors are offsets from the content's current localPosition, so page 0 is wherever the
	/// content sits when this runs. Example: content 1000 wide, a viewport 400 wide and five active
	/// children give RectOffset 600, item width 200 and round(3) = 3 jumps, so there are 4 pages
	/// spaced 200 apart, with anchors at 0, -200, -400 and -600 in x.
	/// </summary>
	public void CalculateChildrenPositions () {
		DidCalculateChildrenPositions = true;

		if (ContentObject == null) {
			return;
		}

		int VisibleChildrenCount = GetVisibleChildrenCount ();
		ChildrenPositions = new List<Vector2> ();
		if (VisibleChildrenCount > 0) {
			// A recalculation replaces the page buttons made by the last one.
			foreach (Button page in PagesLU) {
				Destroy (page.gameObject);
			}
			PagesLU.Clear ();
			float Value = ScrollRect.horizontalNormalizedPosition;

			// Width of Container
			float ContainerWidth = ContentObject.rect.width;

			// Width of viewport
			float VisibleContainerWidth = ScrollRect.GetComponent<RectTransform> ().rect.width;

			// Extra Width
			float RectOffset = ContainerWidth - VisibleContainerWidth;
			// Content narrower than the viewport gives zero jumps and a single page.
			if (RectOffset < 0) {
				RectOffset = 0;
			}

			float OneItemWidth = ContainerWidth / VisibleChildrenCount;
			int NumberOfJumps = (int) Mathf.Round (RectOffset / OneItemWidth);

			// Array of target anchors. ContainerWidth/itemsNum*2 - container is scrolled OneItemWidth*2 units for example
			PagesCount = 1 + NumberOfJumps;

			// OneJumpWidth
			float JumpWidthOffset = 0;
			if (NumberOfJumps > 0) {
				JumpWidthOffset = RectOffset / NumberOfJumps;
			}
			for (int i = 0; i < PagesCount; i++) {
				ChildrenPositions.Add (ContentObject.localPosition - new Vector3 (i * JumpWidthOffset, 0f));
				// Create one title for each page
				if (PaginatorGameObject && PaginatorItem) {
					Button go = Instantiate (PaginatorItem, PaginatorGameObject.transform);
					go.gameObject.SetActive (true);
					go.interactable = false;
					RectTransform goTransform = go.GetComponent<RectTransform> ();

					// GameObject size
					float GOWidth = goTransform.rect.width;
					float offset = GOWidth + PagesOffset;
					// Integer division centres the row: with 3 pages and an offset of 30, left is
					// 30, so the buttons sit at -30, 0 and 30.
					float left = PagesCount / 2 * offset;
					goTransform.anchoredPosition = new Vector2 (i * offset - left, 0);
					PagesLU.Add (go);
				}
			}
		}

		// Changed refreshes the buttons and raises OnPageChanged; clearing ShouldLerp afterwards
		// keeps the content from moving on a recalculation.
		Changed ();
		ShouldLerp = false;
	}

	private void Update () {
		if (ShouldLerp) {
			// Moves 7.5 × deltaTime of the remaining distance each frame, which eases out, and
			// stops once within 0.005 units.
			ContentObject.localPosition = Vector3.Lerp (ContentObject.localPosition, LerpDestination, 7.5f * Time.deltaTime);
			if (Vector3.Distance (ContentObject.localPosition, LerpDestination) < 0.005f) {
				ShouldLerp = false;
			}
		}
	}

	public void OnBeginDrag (PointerEventData eventData) {
		ShouldLerp = false;
	}

	public void OnEndDrag (PointerEventData eventData) {
		// Snaps to the nearest anchor; GetDestinationPosition also sets CurrentPageIndex before
		// Changed reports it.
		LerpDestination = GetDestinationPosition ();
		Changed ();
	}

	/// <summary>
	/// The index counts active children only: with children A (inactive), B and C, index 0 returns
	/// B, and an index past the last active child returns null.
	/// </summary>
	public GameObject GetChildOfIndex (int Index) {
		GameObject Item = null;
		if (ContentObject != null) {
			int Number = 0;
			foreach (Transform child in ContentObject.transform) {
				if (child.gameObject.activeSelf) {
					if (Number == Index) {
						Item = child.gameObject;
						break;
					}
					Number++;
				}
			}
		}
		return Item;
	}

	private void TriggerOnPageChanged () {
		if (OnPageChanged != null) {
			OnPageChanged (CurrentPageIndex);
		}
	}

	private void Changed () {
		ShouldLerp = true;
		CheckButtonsStatus ();
		if (PaginatorGameObject) {
			CheckPagesStatus ();
		}
		TriggerOnPageChanged ();
	}

	public void MoveNext () {
		// Does nothing on the last page, so extra clicks neither move the content nor raise
		// OnPageChanged.
		if (CurrentPageIndex < PagesCount - 1) {
			CurrentPageIndex++;
			LerpDestination = ChildrenPositions[CurrentPageIndex];
			Changed ();
		}
	}

	public void MovePrev () {
		if (CurrentPageIndex > 0) {
			CurrentPageIndex--;
			LerpDestination = ChildrenPositions[CurrentPageIndex];
			Changed ();
		}
	}

	public void OnDrag (PointerEventData eventData) {
		ShouldLerp = false;
	}

	// look for closest cached anchor
	private Vector2 GetDestinationPosition () {
		Vector2 CurrentPos = ContentObject.localPosition;
		// Without anchors, the content stays where it is.
		if (ChildrenPositions == null || ChildrenPositions.Count == 0) {
			return CurrentPos;
		}
		Vector2 TargetPosition = Vector2.zero;
		float MinDistance = Mathf.Infinity;

		for (int i = 0; i < ChildrenPositions.Count; i++) {
			float distance = Vector2.Distance (CurrentPos, ChildrenPositions[i]);
			// Strict less-than means a tie keeps the lower page index.
			if (distance < MinDistance) {
				// We have new closest page -> update visual state
				CurrentPageIndex = i; // This is fake Pagination Index -> not new selected Page yet

				MinDistance = distance;
				TargetPosition = ChildrenPositions[i];
			}
		}

		return TargetPosition;
	}
}
