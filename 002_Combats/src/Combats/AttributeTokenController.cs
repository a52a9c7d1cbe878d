/*
 * Drives the animated attribute badge on a combat token: a label that slides in and out, a token
 * icon that grows and shrinks, and short-lived particles thrown toward a target. Awake records the
 * label's resting local position and pools number particles. ShowValue/HideValue and
 * ShowToken/HideToken are iTween animations that first snap to their start pose, so each call
 * replays from a known state. HideToken chains with HideValue when the label is showing.
 * ThrowTokenParticle spawns a pooled flying particle and a floating "+ value" number built from
 * the text set by Init.
 */
using UnityEngine;
using EasyPooling;

namespace Combats
{
	public class AttributeTokenController : MonoBehaviour
	{

		public ResourceParticle	TokenParticlePrefab;
		public GameObject NumberParticlePrefab;
		public Sprite NumberParticleImage;
		public Color NumberParticleColor;
		public Transform Token;
		public Transform AttributeTag;
		public TextMesh AttributeText;
		/// <summary>
		/// Local position the label is tweened to when hidden; ShowValue and HideValue move between
		/// this and the position recorded in Awake.
		/// </summary>
		public Vector3 LabelHiddenPosition;

		/// <summary>
		/// Label's resting local position, read once in Awake; it is the tween target for
		/// ShowValue.
		/// </summary>
		Vector3 mLabelOriginalPosition;

		void Awake ()
		{
			// Pre-spawns five instances so ThrowNumberParticle can reuse them instead of
			// instantiating each time.
			NumberParticlePrefab.CreatePool(5);

			// Must be read before any tween moves the label, or the resting position would be
			// wrong.
			mLabelOriginalPosition = AttributeTag.localPosition;

			AttributeTag.gameObject.Init();
			this.gameObject.Init();
		}


		/// <summary>
		/// Stores the value only as label text; ThrowNumberParticle reads it back from
		/// AttributeText.
		/// </summary>
		public void Init(int value)
		{
			AttributeText.text = value.ToString();
		}
		public void ShowValue(float time, float delay = 0)
		{
			// Snapping to the hidden spot first makes the slide-in start from the same place even
			// if the label was visible or mid-tween.
			AttributeTag.localPosition = LabelHiddenPosition;
			iTween.MoveTo( AttributeTag.gameObject, iTween.Hash("position", mLabelOriginalPosition, "islocal", true, "time", time, "delay", delay, "easetype", EaseType.easeOutBack.ToString()));
		}
		public void HideValue(float time, float delay = 0)
		{
			AttributeTag.localPosition = mLabelOriginalPosition;
			iTween.MoveTo( AttributeTag.gameObject, iTween.Hash("position", LabelHiddenPosition, "islocal", true, "time", time, "delay", delay, "easetype", EaseType.easeInBack.ToString()) );
		}
		public void ShowToken(float time, float delay = 0)
		{
			// Starts from 10% scale rather than zero so the easeOutBack growth is visible from the
			// first frame.
			Token.localScale = Vector3.one * 0.1f;
			Token.gameObject.ScaleTo( Vector3.one, time, delay, EaseType.easeOutBack);
		}
		public void HideToken(float time, float delay = 0)
		{
			// An already-hidden token (zero scale) is left alone so a repeated hide does not
			// replay the shrink.
			if (Token.localScale != Vector3.zero)
			{
				Token.localScale = Vector3.one;
				var total = 1f;
				var timePercent = 0f;

				// Exact equality: a label still mid-tween counts as visible and is hidden as part
				// of this call.
				if (AttributeTag.localPosition != LabelHiddenPosition)
				{
					// The label takes the first 66% of the time and the token shrinks in the rest;
					// with time 1 and delay 0.2 the label hides over 0.66s from 0.2s, then the
					// token shrinks over 0.34s from 0.86s.
					timePercent = 0.66f;
					HideValue(time * timePercent, delay);

					total = 1f - timePercent;
				}



				Token.gameObject.ScaleTo( Vector3.zero, time * total, delay + time * timePercent, EaseType.easeOutBack);
			}
		}
		public void ThrowTokenParticle( Vector3 destiny, float time )
		{
			// The pooled particle starts at the token's world position and accelerates toward
			// destiny (easeInExpo).
			var particle = TokenParticlePrefab.Spawn(Token.position);
			particle.MoveToHitPoint(null, destiny, time, 0f, EaseType.easeInExpo);
			ThrowNumberParticle();
		}

		void ThrowNumberParticle()
		{
			// Offset up and to the right of the token so the number does not cover the icon.
			var numberParticle = NumberParticlePrefab.Spawn(Token.position + new Vector3(0.45f, 0.65f, 0f));
			numberParticle.GetComponent<TextMesh>().text = "+ " + AttributeText.text;
			numberParticle.GetComponent<TextMesh>().color = NumberParticleColor;
			// Alpha is reset to opaque because the previous use of this pooled instance was faded
			// out by FadeTo.
			numberParticle.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);

			var numberParticleShadow = numberParticle.transform.FindChild("Shadow");
			numberParticleShadow.GetComponent<TextMesh>().text = "+ " + AttributeText.text;
			numberParticleShadow.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);

			var numberParticleImage = numberParticle.transform.FindChild("Image");
			numberParticleImage.GetComponent<SpriteRenderer>().sprite = NumberParticleImage;
			numberParticleImage.GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f, 1f);

			// The number rises 0.3 units over 2s; the fade below starts at 1.5s and lasts 0.5s, so
			// both end together before the "Destroy" message is sent on completion.
			iTween.MoveTo(numberParticle, iTween.Hash("position", numberParticle.transform.position + new Vector3(0f, 0.3f, 0f), "islocal", true, "time", 2f, "delay", 0f, "easetype", EaseType.linear.ToString()));
			iTween.FadeTo(numberParticle, iTween.Hash("alpha", 0f,"time", 0.5f, "delay", 1.5f, "easetype", EaseType.linear.ToString(), "oncomplete", "Destroy"));
		}
	}
}
