/*
 * Runs the "vote for others" contest screen for five rounds. In each round two characters move in,
 * the player taps left or right, scores and result effects appear, and the pair moves out before
 * the next one enters. Start fixes each round's win or loss in advance; the tap only decides which
 * side shows the higher percentage. m_IsMoveing blocks taps while ShowImage or HideImage runs, and
 * m_RoleState lets MakeRoleOut and OnChangeNextStep wait for the characters. Once the aside button
 * is handled, the view moves the characters out, keeps collecting flying gold, then triggers
 * btnVoteNext and hides the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using ZenmeNia;
using Game;
using TabTale;

namespace Game
{
	public class ContestVoteView : GameView
	{
		/// <summary>
		/// Number of rounds, and the length of m_WinLoseList. PlayResult skips the progress heart
		/// for any round beyond m_ProgressImages.
		/// </summary>
		const int MAX_VOTE_COUNT = 5;

		/// <summary>
		/// Tracks where the contest characters are: Ining means a MoveIn is still running, Outing a
		/// HideRole (the vote animation, then MoveOut), so other coroutines wait on this state.
		/// </summary>
		enum RoleState
		{
			Out = 0,
			Ining = 1,
			In = 2,
			Outing = 3
		}

		[Inject]
		public ContestData contestData {get;set;}

		[Inject]
		public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }

		[Inject]
		public TallenorStoreUpdateStateSignal UpdateStateSingal { get; set; }

		[Inject]
		public TallenorUIButtonTriggerClickSignal uiButtonTriggerClickSignal { get; set; }

		[Inject]
		public GoldCreateAddStarSignal goldAddSignal { get; set; }

		[Inject]
		public GameGLDControl gldControl { get; set; }

		[Inject]
		public GoldUpdateSignal goldSignal {get;set;}

		[Inject]
		public TallenorStoreControl storeControl {get;set;}

		[Inject]
		public AsideShowSignal asideShowSignal {get;set;}

		[Inject]
		public AsideHideSignal asideHideSignal {get;set;}
		
		[Inject]
		public GameCollectStarSignal collectSingal {get;set;}

		[Inject]
		public TallenorStoreControl StoreControl {get;set;}
		[SerializeField]
		Transform m_BtnNext;
		[SerializeField]
		Transform m_BtnLeft;
		[SerializeField]
		Transform m_BtnRight;
		[SerializeField]
		Transform m_Left;
		[SerializeField]
		Transform m_Right;
		[SerializeField]
		Transform m_VsImage;
		[SerializeField]
		Transform m_TempGoldRoot;
		[SerializeField]
		Text m_TxtLeftScore;
		[SerializeField]
		Text m_TxtRightScore;
		[SerializeField]
		Text m_TxtTitle;
		[SerializeField]
		GameGoldPlayControl m_GoldControl;
		[SerializeField]
		Image[] m_ProgressImages;
		[SerializeField]
		Sprite m_SpriteHeartFull;
		[SerializeField]
		Sprite m_SpriteHeartEmpty;
		[SerializeField]
		Sprite m_SpriteBigHeatFull;
		[SerializeField]
		Sprite m_SpriteBigHeatEmpty;

		/// <summary>
		/// Indexes both m_WinLoseList and m_ProgressImages, and is incremented once per accepted
		/// vote.
		/// </summary>
		int m_VoteCount = 0;
		/// <summary>
		/// True while ShowImage or HideImage is running; OnUiButtonClick ignores vote taps during
		/// that time.
		/// </summary>
		bool m_IsMoveing = false;
		/// <summary>
		/// Set by the aside button; it blocks further votes and stops HideImage from bringing in
		/// another pair.
		/// </summary>
		bool m_IsFinish = false;
		List<bool> m_WinLoseList;
		bool m_IsBuyed;
		
		RoleState m_RoleState = RoleState.Out;
		ParticleSystem m_VsParticle;
		CCGuideManager m_LeftGuideManager;
		CCGuideManager m_RightGuideManager;
		/// <summary>
		/// Once set, the hand guide is never shown again on this view.
		/// </summary>
		bool m_IsHideGuide;

		[Inject]
		public TallenorGlobalRecordModel globalRecordModel { get;set;}

		/// <summary>
		/// Builds the results first, then hides the vote UI and starts the first ShowImage.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();

			CreateWinList();

			m_TxtTitle.text = contestData.CurThemeInfo.titleName;

			m_Left.gameObject.SetActive(false);
			m_Right.gameObject.SetActive(false);
			m_VsImage.gameObject.SetActive(false);
			ChangeBtnLeftRightVisible(false);

			contestData.RoleControl.MainRoleIsFinish(false);
			contestData.RoleControl.ShowCharacter();
			StartCoroutine(ShowImage());

			m_BtnNext.gameObject.SetActive(false);

			m_VsParticle = m_VsImage.transform.parent.GetComponentInChildren<ParticleSystem>();

			StartCoroutine(ShowAside());
		}

		/// <summary>
		/// Example: if count is 3, the list starts as [T,T,T,F,F] and may come out as [F,T,T,F,T],
		/// which is three wins in random rounds.
		/// </summary>
		void CreateWinList()
		{
			List<bool> unshuffledResults = TallenorData.CreateList(MAX_VOTE_COUNT, false);
			int[] winCountList = { 2, 3, 4 }; //allow it to win 2/5, 3/5, 4/5
			int count = winCountList[Random.Range(0, winCountList.Length)];
			for(int i = 0; i < count; i ++)
			{
				unshuffledResults[i] = true;
			}

			m_WinLoseList = new List<bool>();
			// Draw-and-remove shuffle: each pass moves one random entry, so the result keeps the
			// same number of wins as unshuffledResults.
			while(unshuffledResults.Count > 0)
			{
				int index = Random.Range(0, unshuffledResults.Count);
				m_WinLoseList.Add(unshuffledResults[index]);
				unshuffledResults.RemoveAt(index);
			}
		}

		protected override void AddListeners()
		{
			base.AddListeners ();
			uiButtonClickSignal.AddListener(OnUiButtonClick);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners ();
			uiButtonClickSignal.RemoveListener(OnUiButtonClick);
		}

		IEnumerator ShowAside()
		{
			asideShowSignal.Dispatch(AsideType.ContestVoteForOther);

			yield return new WaitForSeconds(3);

			asideHideSignal.Dispatch(false);
		}

		/// <summary>
		/// Handles the aside button first, ahead of the guard, so it works even mid-move or after
		/// finishing. Vote taps are handled only when idle and rounds remain.
		/// </summary>
		protected void OnUiButtonClick(TallenorUINormalButton pButton)
		{
			if(pButton.ButtonKey == "btnVoteAside")
			{
				m_IsFinish = true;

				pButton.handleClick = false;
				pButton.gameObject.SetActive(false);

				StartCoroutine(MakeRoleOut());
				StartCoroutine(EndCollectionGold());
			}
	
			if(m_IsMoveing || m_IsFinish) return;

			if(m_VoteCount < MAX_VOTE_COUNT)
			{
				if(pButton.ButtonKey == "btnVoteLeft" || pButton.ButtonKey == "btnVoteRight")
				{
					ChangeBtnLeftRightVisible(false);

					m_TxtLeftScore.transform.parent.gameObject.SetActive (true);
					m_TxtRightScore.transform.parent.gameObject.SetActive (true);
					m_TxtLeftScore.transform.parent.localScale = Vector3.one * 2f;
					m_TxtRightScore.transform.parent.localScale = Vector3.one * 2f;
					LeanTween.scale(m_TxtLeftScore.transform.parent.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
					LeanTween.scale(m_TxtRightScore.transform.parent.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);

					// The outcome comes from the list built in Start, not from the side the player
					// tapped.
					bool isWin = m_WinLoseList[m_VoteCount];
					bool isLeft = pButton.ButtonKey == "btnVoteLeft";

					// leftScore is 35–49. Example: a left tap that wins with a draw of 40 shows
					// left 60%, right 40%. A right tap that wins with 40 shows left 40%, right
					// 60%.
					int leftScore = Random.Range(35, 50);
					if(isLeft)
					{
						leftScore = isWin ? (100 - leftScore) : leftScore;
					}
					else
					{
						leftScore = isWin ? leftScore : (100 - leftScore);
					}

					m_TxtLeftScore.text = string.Format("{0}%", leftScore);
					m_TxtRightScore.text = string.Format("{0}%", 100 - leftScore);

					StartCoroutine(PlayResult(isWin, isLeft, m_VoteCount));

					//ready for next;
					if(!m_BtnNext.gameObject.activeSelf)
					{
						HideHandGuide();
						m_BtnNext.gameObject.SetActive(true);
					}

					if(isWin)
					{
						AddGold();
					}

					m_VoteCount ++;

					//make last time finish
					if(m_VoteCount < MAX_VOTE_COUNT)
					{
						StartCoroutine(HideImage(true));
					}
					else
					{
						StartCoroutine(HideImage(false));
						m_BtnLeft.gameObject.SetActive(false);
						m_BtnRight.gameObject.SetActive(false);
						m_BtnNext.GetComponent<TallenorUITweenScaleButton>().PlayTweenScale();

						uiButtonTriggerClickSignal.Dispatch(new TallenorUIButtonIDProperty("btnVoteAside"));
					}
				}
			}
		}

		/// <summary>
		/// Credits the currency right away. The dispatched callback then updates the gold display
		/// when the flying gold arrives.
		/// </summary>
		void AddGold()
		{
			int coinNum = gldControl.MiniGameUnit.GetRewardCoinNumForVoteOther();
			gldControl.RoleProfileUnit.IncreaseMainRoleCurrency(coinNum, true,"Contest_Voting");
			goldAddSignal.Dispatch(3, coinNum, (pValue) =>
			{
				goldSignal.Dispatch(pValue, false);
				m_GoldControl.PlayGoldArrive();
			});
		}

		/// <summary>
		/// Every 3 frames, dispatches a collect while m_TempGoldRoot still has children, then moves
		/// on to the next step.
		/// </summary>
		IEnumerator EndCollectionGold()
		{
			while(m_TempGoldRoot.transform.childCount > 0)
			{
				yield return TallenorWait.WaitForFrame(3, null);

				collectSingal.Dispatch();
			}

			StartCoroutine(OnChangeNextStep());
		}

		/// <summary>
		/// Waits until HideRole has finished before triggering btnVoteNext and hiding the
		/// character.
		/// </summary>
		IEnumerator OnChangeNextStep()
		{
			while(m_RoleState != RoleState.Out) 
				yield return new WaitForEndOfFrame();

			uiButtonTriggerClickSignal.Dispatch(new TallenorUIButtonIDProperty("btnVoteNext"));
			contestData.RoleControl.HideCharacter();
		}

		/// <summary>
		/// Lets any MoveIn finish first. It then moves the characters out without the vote
		/// animation, but only if they are fully in; a HideRole already running will set Out by
		/// itself.
		/// </summary>
		IEnumerator MakeRoleOut()
		{
			while(m_RoleState == RoleState.Ining)
				yield return new WaitForEndOfFrame();

			if(m_RoleState == RoleState.In)
			{
				yield return HideRole(true);
			}	
		}

		IEnumerator ShowImage()
		{
			m_IsMoveing = true;

			yield return StartCoroutine(ShowRole());

			m_VsImage.gameObject.SetActive(true);
			m_VsImage.localScale = Vector3.zero;
			TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_VS_In);
			LeanTween.scale(m_VsImage.gameObject, Vector3.one, 0.6f).setEase(LeanTweenType.easeOutBack);

			yield return new WaitForSeconds(0.4f);

			m_VsParticle.gameObject.SetActive(true);
			m_VsParticle.Play();

			m_Left.gameObject.SetActive(true);
			m_Right.gameObject.SetActive(true);
			m_TxtLeftScore.transform.parent.gameObject.SetActive (false);
			m_TxtRightScore.transform.parent.gameObject.SetActive (false);

			yield return new WaitForSeconds(0.3f);
			ChangeBtnLeftRightVisible (true);

			yield return new WaitForSeconds(0.3f);

			m_IsMoveing = false;
            StartCoroutine(ShowHandGuide());
		}

		/// <summary>
		/// Plays the result at the tapped button and animates the side that wins the round: a left
		/// win or a right loss calls SetWin_A, so A is the left character. It then flies a big
		/// heart into progress slot pIndex and turns that slot full or empty.
		/// </summary>
		IEnumerator PlayResult(bool pIsWin, bool pIsLeft, int pIndex)
		{
			string particleName = (pIsWin) ? "Effect/particle_vote_progress_yes" : "Effect/particle_vote_progress_no";
			Transform btn = pIsLeft ? m_BtnLeft : m_BtnRight;
			GameObject go = TallenorLoad.InstantiateOrCreate(particleName, btn.parent, TallenorLoad.TransStayOption.Non);
			go.transform.position = btn.position;
			CCTool.PlayParticle(go);

			Transform contentParent = pIsLeft ? m_Left.transform : m_Right.transform;

			//role action
			if(pIsWin)
			{
				if(pIsLeft)
				{
					contestData.RoleControl.SetWin_A();
				}
				else
				{
					contestData.RoleControl.SetWin_B();
				}

				TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Cheering);

				contentParent.GetComponentsInChildren<ParticleSystem>().ForEach((pS) =>
				{
					pS.Play();
				});
			}
			else
			{
				if(!pIsLeft)
				{
					contestData.RoleControl.SetWin_A();
				}	
				else
				{
					contestData.RoleControl.SetWin_B();
				}

				TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Not_Winning);
			}


			Image img = TallenorLoad.InstantiateOrCreate<Image>(string.Empty, m_Left.transform.parent, TallenorLoad.TransStayOption.Non);
			img.sprite = pIsWin ? m_SpriteBigHeatFull : m_SpriteBigHeatEmpty;
			img.SetNativeSize ();

			img.transform.position = contentParent.GetComponentInChildren<ParticleSystem>().transform.position;
			
			float time = 0.5f;
			img.transform.localScale = Vector3.zero;
			LeanTween.scale (img.gameObject, Vector3.one, time).setEase (LeanTweenType.easeOutBack);
			
			yield return new WaitForSeconds (time);
			
			// With no progress slot for this round, the big heart is left where it grew.
			if(pIndex >= m_ProgressImages.Length) yield break;
			
			time = 0.5f;
			
			var toPos = contentParent.transform.parent.InverseTransformPoint(m_ProgressImages [pIndex].transform.position);

			LeanTween.moveLocal (img.gameObject, toPos, time);
			LeanTween.scale (img.gameObject, Vector3.one * 0.5f, time);
			
			yield return new WaitForSeconds (time);
			
			Destroy (img.gameObject);
			
			m_ProgressImages [pIndex].sprite = pIsWin ? m_SpriteHeartFull : m_SpriteHeartEmpty;
			go = TallenorLoad.InstantiateOrCreate(particleName, m_ProgressImages [pIndex].transform.parent, TallenorLoad.TransStayOption.Non);
			go.transform.position = m_ProgressImages [pIndex].transform.position;
			CCTool.PlayParticle(go);
		}

		/// <summary>
		/// When showing, the buttons grow from zero and become clickable only once the tween
		/// completes. The activeSelf checks skip any button that was hidden in the meantime.
		/// </summary>
		void ChangeBtnLeftRightVisible(bool pIsShow)
		{
			if(pIsShow)
			{
				m_BtnLeft.gameObject.SetActive (true);
				m_BtnRight.gameObject.SetActive (true);
				
				m_BtnLeft.localScale = Vector3.zero;
				m_BtnRight.localScale = Vector3.zero;
				// Cancels tweens still running on the buttons so that an earlier tween cannot
				// fight the new one.
				LeanTween.cancel (m_BtnLeft.gameObject);
				LeanTween.cancel (m_BtnRight.gameObject);
				LeanTween.scale(m_BtnLeft.gameObject, Vector3.one, 0.5f);
				LeanTween.scale(m_BtnRight.gameObject, Vector3.one, 0.5f).setOnComplete(() =>
				{
					if(m_BtnLeft.gameObject.activeSelf)
					{
						m_BtnLeft.GetComponent<TallenorUITweenScaleButton>().PlayTweenScale();
						m_BtnLeft.GetComponent<Image>().raycastTarget = true;
					}
					
					if(m_BtnRight.gameObject.activeSelf)
					{
						m_BtnRight.GetComponent<TallenorUITweenScaleButton>().PlayTweenScale();
						m_BtnRight.GetComponent<Image>().raycastTarget = true;
					}

				});
			}
			else
			{
				m_BtnLeft.GetComponent<TallenorUITweenScaleButton>().StopTweenScale();
				m_BtnRight.GetComponent<TallenorUITweenScaleButton>().StopTweenScale();
				m_BtnLeft.GetComponent<Image>().raycastTarget = false;
				m_BtnRight.GetComponent<Image>().raycastTarget = false;
				m_BtnLeft.gameObject.SetActive(false);
				m_BtnRight.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Moves the pair out with the vote animation, then clears the vote UI. pNeedShow is false
		/// on the last round.
		/// </summary>
		IEnumerator HideImage(bool pNeedShow)
		{
			m_IsMoveing = true;

			yield return StartCoroutine(HideRole());

			ChangeBtnLeftRightVisible (false);
			
			m_Left.gameObject.SetActive(false);
			m_Right.gameObject.SetActive(false);
			m_VsImage.gameObject.SetActive(false);
			m_VsParticle.gameObject.SetActive(false);

			yield return new WaitForSeconds (0.1f);

			m_IsMoveing = false;

			// The next pair appears only if more rounds remain and the aside button has not
			// finished the screen.
			if(pNeedShow && !m_IsFinish)
			{
				StartCoroutine(ShowImage());
			}
		}

		/// <summary>
		/// Keeps m_RoleState at Ining until MoveIn completes, so MakeRoleOut waits for it.
		/// </summary>
		IEnumerator ShowRole()
		{
			m_RoleState = RoleState.Ining;

			contestData.RoleControl.ResetDress();
			
			yield return contestData.RoleControl.ResetAnimator();

			yield return contestData.RoleControl.MoveIn();
			
			m_RoleState = RoleState.In;
		}

		/// <summary>
		/// pIsOnlyOut skips the vote animation and only moves the characters out.
		/// </summary>
		IEnumerator HideRole(bool pIsOnlyOut = false)
		{
			m_RoleState = RoleState.Outing;

			if(!pIsOnlyOut)
				yield return contestData.RoleControl.OnVote();
			
			yield return contestData.RoleControl.MoveOut();
			
			m_RoleState = RoleState.Out;
		}

		/// <summary>
		/// After a 1 s delay during the first guide, or 2 s otherwise, shows tapping hands on both
		/// buttons for 2.5 s, hides them for 5 s, and repeats until m_IsHideGuide is set.
		/// </summary>
		IEnumerator ShowHandGuide()
		{
			if(m_IsHideGuide) yield break;

			if(contestData.InFirstGuide)
				yield return new WaitForSeconds(1);
			else
				yield return new WaitForSeconds(2);

			m_LeftGuideManager = CCGuideManager.Create(m_BtnLeft.transform.parent);
			m_RightGuideManager = CCGuideManager.Create(m_BtnRight.transform.parent);

			while(true)
			{
				if(!m_IsHideGuide)
				{
					m_LeftGuideManager.ShowHandClick(m_BtnLeft.transform.position);
					m_RightGuideManager.ShowHandClick(m_BtnRight.transform.position);
				}
				else
				{
					break;
				}

				yield return new WaitForSeconds(2.5f);

				m_LeftGuideManager.HideHandClick();
				m_RightGuideManager.HideHandClick();

				yield return new WaitForSeconds(5);
			}
		}

		/// <summary>
		/// The ShowHandGuide loop checks m_IsHideGuide at the top of each cycle, so it stops on its
		/// next pass. Hands visible now are hidden here, and the null checks cover a guide that has
		/// not been created yet.
		/// </summary>
		void HideHandGuide()
		{
			m_IsHideGuide = true;

			StopCoroutine(ShowHandGuide());

			if(m_LeftGuideManager != null)
			{
				m_LeftGuideManager.HideHandClick();
			}

			if(m_RightGuideManager != null)
			{
				m_RightGuideManager.HideHandClick();
			}
		}
	}
}
