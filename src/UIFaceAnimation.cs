/*
 * Picks a face sprite by index. Play sets a fixed face for most animations, and only Idle is then
 * advanced by Update through a six-step loop of timed face changes.
 */
using UnityEngine;

public class UIFaceAnimation : MonoBehaviour 
{
	public UISprite sprite;

	public int index
	{
		get { return spriteIndex; }
	}

	EFaceAnimation currentAnim = EFaceAnimation.None;
	int spriteIndex = 0;
	int animStep = 0;

	float elapsedTime = 0f;
	float animationTime = 0.0f;

	// Update is called once per frame
	void Update () {

		if(currentAnim == EFaceAnimation.Idle)
		{
			elapsedTime += Time.deltaTime;

			if(elapsedTime >= animationTime)
			{
				// Steps 0 to 5 set faces 2, 1, 2, 1, 2, 1. The face 1 set at steps 1 and 5 holds
				// for 3 to 6 seconds, every other face for 0.1 seconds, and then the step wraps
				// back to 0.
				switch(animStep)
				{
					case 0:
						spriteIndex = 2;
						animationTime = 0.1f;
						break;
					case 1:
						spriteIndex = 1;
						animationTime = Random.Range(3.0f, 6.0f);
						break;
					case 2:
						spriteIndex = 2;
						animationTime = 0.1f;
						break;
					case 3:
						spriteIndex = 1;
						animationTime = 0.1f;
						break;
					case 4:
						spriteIndex = 2;
						animationTime = 0.1f;
						break;
					case 5:
						spriteIndex = 1;
						animationTime = Random.Range(3.0f, 6.0f);
						break;

				}

				elapsedTime = 0f;
				animStep++;

				if(animStep > 5)
					animStep = 0;

				UpdateSprite();
			}
		}
	}

	public void Play(EFaceAnimation anim)
	{
		switch(anim)
		{
			case EFaceAnimation.Idle:
				spriteIndex = 1;
				animationTime = Random.Range(3.0f, 6.0f);
				break;
			case EFaceAnimation.Damage:
			case EFaceAnimation.Dead:
				spriteIndex = 3;
				break;
			case EFaceAnimation.Laugh:
				spriteIndex = 4;
				break;
			case EFaceAnimation.Sleep:
			case EFaceAnimation.Stun:
				spriteIndex = 2;
				break;
		}

		currentAnim = anim;
		elapsedTime = 0f;
		animStep = 0;

		UpdateSprite();
	}

	public void UpdateSprite()
	{
		if(sprite != null)
		{
			// For example, index 3 gives "Head#Face03". A name missing from the atlas falls back
			// to "Head#Face01", and nothing changes when there is no atlas.
			string spriteName = string.Format("Head#Face{0:00}", spriteIndex);

			if(sprite.atlas != null)	
			{
				if(sprite.atlas.GetSprite(spriteName) != null)
					sprite.spriteName = spriteName;
				else
					sprite.spriteName = "Head#Face01";
			}

		}
	}
}
