/*
 * Drives the dress lever and the swappable dress panel in the personal scene UI, reacting to
 * injected signals that are registered in AddListeners and removed in RemoveListeners. Init
 * signals store item or prop holders, then either open the panel frame or switch panels. A switch
 * hides and destroys the current panel instance before building a new one from the prefab. While a
 * switch runs, m_IsPanelSwitching blocks other switches and scene idle is off; it comes back on
 * once the new panel has shown. Button clicks select dress items only while touch is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using ZenmeNia;

namespace Game
{
	public class GamePersonalUIDressControl : GameView 
	{
		#region Dress Lever -------------------------------------

		[Header("Lever")]
		[SerializeField] 
		private TallenorTweenShowOrHide m_LeverShowOrHide;

		/// <summary>
		/// When the serialized field is empty, this searches the children for a
		/// GamePersonalUIDressLever and caches its tween component. It can still return null if
		/// none is found.
		/// </summary>
		public TallenorTweenShowOrHide LeverShowOrHide
		{
			get 
			{
				if (m_LeverShowOrHide == null) 
				{
					var lever = GetComponentInChildren<GamePersonalUIDressLever>();
					if (lever != null)
						m_LeverShowOrHide = lever.GetComponent<TallenorTweenShowOrHide>();
				}
				return m_LeverShowOrHide;
			}
		}

		/// <summary>
		/// The drag prompt path is built with the UI camera and the lever's transform. The defaults
		/// run from y -194 to y -324, a 130-unit drag at the same x.
		/// </summary>
		[SerializeField]
		private Vector3 m_LeverPromptStartPos = new Vector3(2f, -194f, 0f);
		[SerializeField]
		private Vector3 m_LeverPromptEndPos   = new Vector3(2f, -324f, 0f);

		/// <summary>
		/// Set inside the first completed lever show, so the drag prompt is sent at most once per
		/// instance.
		/// </summary>
		private bool m_IsLeverPromptShowed;

		[Inject]
		public GamePersonalUIShowOrHideDressLeverSignal uiShowDressLeverSignal { get; set; }

		[Inject]
		public GameSceneIdleSetPosDataSignal sceneIdleSetPosDataSignal { get; set; }
		[Inject]
		public GameSceneIdleRemovePosDataSignal sceneIdleRemovePosDataSignal { get; set; }
		
		[Inject]
		public GameGLDControl gldControl { get; set; }

		private void OnShowDressLever(bool show)
		{
			if (show)
			{
				LeverShowOrHide.Show(delegate 
				{
					if (!m_IsLeverPromptShowed)
					{
						m_IsLeverPromptShowed = true;

						var dragStartPos = new TallenorInCameraPos(m_LeverPromptStartPos, TallenorMainController.UICamera, LeverShowOrHide.transform);
						var dragEndPos = new TallenorInCameraPos(m_LeverPromptEndPos, TallenorMainController.UICamera, LeverShowOrHide.transform);
						var dragPos = new GameSceneIdleDragPos[]
						{
							new GameSceneIdleDragPos(dragStartPos, dragEndPos)
						};
						 
						// The dialog is suppressed while the first flow is between SpecialDelivery
						// and Contest_SecondTime. In that case the panel idle prompt is also
						// switched off.
						bool canShowDialog = !gldControl.SceneUnit.IsBetweenFlowState(GameGLDFirstFlowState.SpecialDelivery, GameGLDFirstFlowState.Contest_SecondTime);
						sceneIdleSetPosDataSignal.Dispatch(new GameSceneIdlePosData(GamePersonalConfigData.IDLE_KEY_DRESS_LEVER, 5f, dragPos), 0f, canShowDialog);

						if (!canShowDialog)
						{
							EnablePanelIdlePrompt(false);
						}
					}
				});
			}
			else
			{
			    LeverShowOrHide.Hide();
			}
		}

		#endregion Dress Lever ----------------------------------

		#region Dress Panel -------------------------------------

		[Header("Panel")]
		[SerializeField]
		private TallenorTweenShowOrHide m_PanelShowOrHide;
		[SerializeField]
		private RectTransform m_PanelListParent;
		[SerializeField]
		private GamePersonalUIDressPanel m_PanelPrefab;

		private GamePersonalUIDressPanel m_CurrPanel;
		private GamePersonalUIDressPanel m_NextPanel;
		/// <summary>
		/// Makes SwitchPanel a no-op while a hide/show is in progress. It is cleared only in
		/// ShowNextPanel's show callback.
		/// </summary>
		private bool m_IsPanelSwitching;
		private int  m_PanelCounter;

		[SerializeField]
		private TallenorUISelectableButton m_PanelPrevButton;
		[SerializeField]
		private TallenorUISelectableButton m_PanelNextButton;

		private List<TallenorRoleDressItemHolder> m_DressPanelItemHolders;
		private bool m_ShouldShowDressIcon;

		private List<TallenorRoleDressHolder> m_PropHolders;
		/// <summary>
		/// Set true only in OnInitPropPanel and never reset in this class. Once a prop init
		/// arrives, every later panel built by ShowNextPanel uses the prop holders.
		/// </summary>
		private bool m_ShouldShowPropPanel;

		[Inject]
		public GamePersonalInitDressPanelSignal initDressPanelSignal { get; set; }
		[Inject]
		public GamePersonalInitPropPanelSignal  initPropPanelSignal  { get; set; }

		[Inject]
		public GamePersonalRequestAddDressSignal requestAddDressSignal { get; set; }

		private void ShowNextPanel()
		{
			// The new panel gets the shared prev/next buttons and is filled from whichever holder
			// list the flag selects.
			m_NextPanel = TallenorLoad.Instantiate<GamePersonalUIDressPanel>(m_PanelPrefab.gameObject, m_PanelListParent);
			m_NextPanel.prevButton = m_PanelPrevButton;
			m_NextPanel.nextButton = m_PanelNextButton;

			if (!m_ShouldShowPropPanel)
			{
				m_NextPanel.InitItemList(m_DressPanelItemHolders, m_ShouldShowDressIcon);
			}
			else
			{
				m_NextPanel.InitPropItemList(m_PropHolders);
			}

			m_NextPanel.Show(delegate 
             {
                // Only after the show finishes does the new panel become current, the switch lock
                // lift and scene idle resume. ShowOrHidePanelIdlePrompt then applies the current
                // prompt setting to the fresh panel.
                m_CurrPanel = m_NextPanel;
                m_NextPanel = null;
				m_IsPanelSwitching = false;
				sceneIdleSignal.Dispatch(true);

				// for next(just init panel)
				ShowOrHidePanelIdlePrompt();
			});
		}

		private void SwitchPanel()
		{
			if (m_IsPanelSwitching) 
				return;

			m_IsPanelSwitching = true;
			// Scene idle stays paused for the whole switch.
			sceneIdleSignal.Dispatch(false);

			if (m_CurrPanel != null)
			{
                // Destroying inside the hide callback lets the old panel finish hiding first.
                // m_CurrPanel stays null until the new panel's show completes.
                m_CurrPanel.Hide(delegate 
                {
                    Destroy(m_CurrPanel.gameObject);
                    m_CurrPanel = null;
					ShowNextPanel();
                });
			}
			else
			{
				ShowNextPanel();
			}
		}

		private void OnShowOrHideDressPanel(bool show)
		{
			if (show)
			{
				m_PanelShowOrHide.Show(delegate 
				{
					// On the first opening there is no panel yet, so one is built. Otherwise idle
					// simply resumes.
					if (m_CurrPanel == null)
					{
						SwitchPanel();
					}
					else
					{
						sceneIdleSignal.Dispatch(true);
					}
				});
			}
			else
			{
				sceneIdleSignal.Dispatch(false);
				m_PanelShowOrHide.Hide();
			}
		}

		private void OnInitDressPanel(List<TallenorRoleDressItemHolder> itemHolders, bool showIcon)
		{
			m_DressPanelItemHolders = itemHolders;
			m_ShouldShowDressIcon = showIcon;

			// With no panel yet, the frame is opened, which builds one. With a panel present, it
			// is swapped to show the new holders.
			if (m_CurrPanel == null)
			{
				OnShowOrHideDressPanel(true);
			}
			else
			{
				SwitchPanel();
			}
		}

		private void OnInitPropPanel(List<TallenorRoleDressHolder> propHolders)
		{
			m_PropHolders = propHolders;
			m_ShouldShowPropPanel = true;
			
			// The whole frame hides first, then the old panel is destroyed and the frame reopened.
			// Reopening builds a prop panel because the flag is now set.
			m_PanelShowOrHide.Hide(delegate 
			{
                if (m_CurrPanel != null)
                {
				    Destroy(m_CurrPanel.gameObject);
					m_CurrPanel = null;
                }
				OnShowOrHideDressPanel(true);
            });
		}

		#endregion Dress Panel ----------------------------------

		#region Dress Panel Item --------------------------------
	
		private GamePersonalUIDressItem m_CurrSelectedItem;

		private void SelectDressItem(GamePersonalUIDressItem item)
		{
			// Clicks are ignored until EnablePanelTouch(true) is called, since the flag starts
			// false. Clicking the item that is already selected is also ignored, so it is not
			// dispatched twice.
			if (!m_IsPanelTouchEnabled)
				return;

			if (item == m_CurrSelectedItem) 
				return;

			if (m_CurrSelectedItem != null)
			{
				m_CurrSelectedItem.IsSelected = false;
			}
			m_CurrSelectedItem = item;
			if (m_CurrSelectedItem != null)
			{
				m_CurrSelectedItem.IsSelected = true;
			}

			ShowOrHidePanelIdlePrompt();

			// For Item
			requestAddDressSignal.Dispatch(m_CurrSelectedItem);
		}

		#endregion Dress Panel Item -----------------------------

		#region Panel Idle Prompt -------------------------------

		[Inject]
		public GameSceneIdleSignal sceneIdleSignal { get; set; }

		private bool m_IsPanelTouchEnabled;
		private bool m_IsPanelIdlePromptEnabled;

		/// <summary>
		/// Turning touch on or off also turns the panel idle prompt on or off. A repeated value
		/// returns early.
		/// </summary>
		public void EnablePanelTouch(bool enabled)
		{
			if (m_IsPanelTouchEnabled == enabled) 
				return;

			m_IsPanelTouchEnabled = enabled;
			EnablePanelIdlePrompt(m_IsPanelTouchEnabled);
		}

		/// <summary>
		/// Public, so the lever callback can turn prompts off without changing touch. The early
		/// return keeps a repeated value from resending or cancelling idle data.
		/// </summary>
		public void EnablePanelIdlePrompt(bool enabled)
		{
			if (m_IsPanelIdlePromptEnabled == enabled) 
				return;

			m_IsPanelIdlePromptEnabled = enabled;
			ShowOrHidePanelIdlePrompt();
		}

		private void ShowOrHidePanelIdlePrompt()
		{
			// Nothing is sent before a panel exists; ShowNextPanel calls this again once a panel
			// is current.
			if (m_CurrPanel == null)
				return;

			if (m_IsPanelIdlePromptEnabled)
			{
				m_CurrPanel.SendIdlePosData();
			}
			else
			{
				m_CurrPanel.CancelIdlePosData();
			}
		}

		#endregion Panel Idle Prompt ----------------------------

		#region Init -------------------------------------------- 

		protected override void OnRegister()
		{
			base.OnRegister();

			// buttons
			m_PanelPrevButton.enabled = false;
			// Both page buttons start disabled and marked selected. Each new panel is given
			// references to them in ShowNextPanel.
			m_PanelPrevButton.IsSelected = true;
			m_PanelNextButton.enabled = false;
			m_PanelNextButton.IsSelected = true;
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			
			uiShowOrHideDressPanelSignal.AddListener(OnShowOrHideDressPanel);
			uIButtonClickSignal.AddListener(OnButtonClick);

			uiShowDressLeverSignal.AddListener(OnShowDressLever);

			initDressPanelSignal.AddListener(OnInitDressPanel);
			initPropPanelSignal.AddListener(OnInitPropPanel);
		}
		
		protected override void RemoveListeners()
		{
			uiShowOrHideDressPanelSignal.RemoveListener(OnShowOrHideDressPanel);
			uIButtonClickSignal.RemoveListener(OnButtonClick);

			uiShowDressLeverSignal.RemoveListener(OnShowDressLever);

			initDressPanelSignal.RemoveListener(OnInitDressPanel);
			initPropPanelSignal.RemoveListener(OnInitPropPanel);
			
			// Base removal runs last, the reverse of AddListeners, where the base runs first.
			base.RemoveListeners();
		}

		[Inject]
		public GamePersonalUIShowOrHideDressPanelSignal uiShowOrHideDressPanelSignal { get; set; }
		[Inject]
		public TallenorUIButtonClickSignal uIButtonClickSignal { get; set; }

		private void OnButtonClick(TallenorUINormalButton button)
		{
			// Every button click clears the lever prompt's idle data, even while the panel is
			// hidden or when the button is not a dress item.
			sceneIdleRemovePosDataSignal.Dispatch(GamePersonalConfigData.IDLE_KEY_DRESS_LEVER);

			// Only clicks made while the panel frame is shown can select items.
			if (!m_PanelShowOrHide.IsShowed)
				return;

			if (button is GamePersonalUIDressItem) 
			{
				SelectDressItem(button as GamePersonalUIDressItem);
			}
		}

		#endregion Init ----------------------------------------- 
	}
}
