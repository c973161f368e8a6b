/*
 * Drops or raises a curtain object in response to messages from StaticType.Master, which it joins
 * in Start and leaves in OnDestroy. Timer and GamePhase messages route to Play or Restore. Each
 * uses the Animator's integer State parameter when an animator is assigned; otherwise it moves the
 * transform directly.
 */
namespace CyreLor.Duel
{
	using UnityEngine;
	using CyreLor;
	using System.Collections;

	public class Curtain : MonoBehaviour, ISubscriber
	{
		[Header("Animator system")]
		[SerializeField] private Animator animator = null;
		[SerializeField] private Vector3 startPosition;
		[SerializeField] private float preDelay = 3.0f;
		[Header("Old system")]
		[SerializeField] private float speed = 5.0f;
		[SerializeField] private float distance = 10.0f;

		private Transform transform = null;

		public string Description { get { return name; } set { name = value; } }

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.Timer:
					// Plays only when the float parameter is below preDelay and the int parameter
					// equals 3; with preDelay 3, a float of 2.5 qualifies.
					if (parameters.Get<float>(0) - preDelay < 0.0f 
						&& parameters.Get<int>(0) == 3)
						Play();
					break;
				case Message.GamePhase:
					switch ((GamePhase)parameters.Get<int>(0))
					{
						case GamePhase.Game:
							Play();
							break;
						case GamePhase.WaitingForStart:
							Restore();
							break;
					}
					break;
			}
		}

		private void Start()
		{
			transform = GetComponent<Transform>();
			// Overwrites the serialized startPosition with the scene position, which Restore later
			// returns to.
			startPosition = transform.position;
			StaticType.Master.AddSubscriber(this);
		}

		private void Play()
		{
			if (animator == null)
			{
				Fall();
				return;
			}
			animator.SetInteger("State", 1);
		}

		private void Restore()
		{
			if (animator == null)
			{
				transform.position = startPosition;
				return;
			}
			animator.SetInteger("State", 0);
		}

		public void Fall()
		{
			StartCoroutine(FallRoutine());
		}

		private void OnDestroy()
		{
			StaticType.Master.RemoveSubscriber(this);
		}

		private IEnumerator FallRoutine()
		{
			yield return new WaitForSeconds(1.0f);
			// This local shadows the field, so the drop is measured from wherever the curtain sits
			// after the delay; with speed 5 and distance 10 the fall lasts about 2 seconds.
			var startPosition = transform.position;
			while (Vector3.Distance(transform.position, startPosition) < distance)
			{
				transform.Translate(Vector3.down * Time.deltaTime * speed);
				yield return null;
			}
		}
	}
}
