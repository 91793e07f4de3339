/*
 * Lays raffled balls out in a grid. Start creates one ball for every start and extra number and
 * parks it far off-screen. RunAnimation parks them all again. A coroutine then gives the next
 * pooled ball the next raffled number every insertInterval and sends it to a cell in a grid
 * LINE_SIZE wide that starts at endPosition. OnBallInsertStart fires as each ball is launched and
 * OnBallInsertEnd as it lands. OnAllBallsInserted fires once the last start ball is launched, not
 * when it lands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay 
{
	public class BallInserter : MonoBehaviour 
	{
		const int LINE_SIZE = 8;
		readonly Vector3 LIMBO_POSITION = Vector3.one * 999;

		[SerializeField] Pachinko.Manager manager;
		[SerializeField] GameObject ballPrefab;
		[SerializeField] RectTransform startPosition;
		[SerializeField] RectTransform endPosition;
		[SerializeField] ModeConfig normalConfig;
		[SerializeField] ModeConfig turboConfig;
		[SerializeField] Text ballsCounter;
		[SerializeField] float ballSize;

		List<GameObject> ballsPool;
		int ballsRaffled;

		public event Action<int> OnBallInsertStart;
		public event Action<int> OnBallInsertEnd;
		public event Action OnAllBallsInserted;

		void Start() 
		{
			GenerateBallsPool();
		}

		void GenerateBallsPool()
		{
			ballsPool = new List<GameObject>();
			// The pool holds as many balls as one game can use, start and extra numbers together.
			int qtd = manager.RaffleManager.StartNumbersAmount + manager.RaffleManager.ExtraNumbersAmount;

			for (int i = 0; i < qtd; i++)
			{
				ballsPool.Add(Instantiate(ballPrefab, LIMBO_POSITION, ballPrefab.transform.rotation, transform));
			}
		}

		void MoveToLimbo(GameObject ball)
		{
			ball.transform.position = LIMBO_POSITION;
		}

		public void RunAnimation(List<int> balls, bool turboMode)
		{
			// Parks the balls from a previous run before any of them is reused.
			ballsPool.ForEach(ball => MoveToLimbo(ball));

			StartCoroutine(AnimationProcess(balls, turboMode ? turboConfig : normalConfig));
		}

		IEnumerator AnimationProcess(List<int> balls, ModeConfig modeConfig)
		{
			ballsRaffled = 0;
			int line = 0;
			int row = 0;

			while (true)
			{
				UpdateBallsCounter();
				Ball ball = ballsPool[ballsRaffled].GetComponent<Ball>();

				InsertBall(ball, balls[ballsRaffled], line, row, modeConfig);

				// The loop ends right after the last start ball is launched, without waiting. With
				// StartNumbersAmount 30 it breaks at index 29, and balls must hold at least that
				// many numbers.
				if (ballsRaffled == manager.RaffleManager.StartNumbersAmount - 1)
				{
					break;
				}

				yield return new WaitForSeconds(modeConfig.insertInterval);
				
				if ((ballsRaffled + 1) % LINE_SIZE == 0)
				{
					line++;
					row = 0;
				}
				else
				{
					row++;
				}

				ballsRaffled++;
			}

			if (OnAllBallsInserted != null)
			{
				OnAllBallsInserted();
			}
		}

		void UpdateBallsCounter()
		{
			ballsCounter.text = (ballsRaffled + 1).ToString("00");
		}

		void InsertBall(Ball ball, int ballNumber, int line, int row, ModeConfig modeConfig)
		{
			ball.Number = ballNumber;
			ball.Speed = modeConfig.ballSpeed;
			ball.StartPosition = startPosition.anchoredPosition;
			// Each row step moves the target right by ballSize and each line step moves it up by
			// ballSize.
			float x = endPosition.anchoredPosition.x + row * ballSize;
			float y = endPosition.anchoredPosition.y + line * ballSize;
			ball.EndPosition = new Vector2(x, y);
			// The handler is added for each launch and removed when that ball lands, so a ball
			// reused in a later run reports once, not twice.
			ball.OnAnimationEnd += OnBallAnimationEnd;
			ball.RunAnimation();

			if (OnBallInsertStart != null)
			{
				OnBallInsertStart(ballNumber);
			}
		}

		void OnBallAnimationEnd(Ball ball)
		{
			ball.OnAnimationEnd -= OnBallAnimationEnd;

			if (OnBallInsertEnd != null)
			{
				OnBallInsertEnd(ball.Number);
			}
		}

		[Serializable]
		public class ModeConfig
		{
			public float insertInterval;
			public float ballSpeed;
		}
	}
}
