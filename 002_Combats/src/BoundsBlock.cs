/*
 * Gives a bounds sprite a random animator from the environment data, and a sorting order from its
 * height so that sprites lower on screen draw in front.
 */
using UnityEngine;

public class BoundsBlock : MonoBehaviour
{
	public EnvironmentVisualData EnvironmentData;

	public SpriteRenderer Renderer;
	public Animator Animator;	

	void Awake() 
	{
		Renderer = GetComponent<SpriteRenderer>();
		Animator = GetComponent<Animator>();
	}

	void Start()
	{
		Animator.runtimeAnimatorController = EnvironmentData.RandomAnimatorController();	
		Renderer.sortingOrder = -Mathf.FloorToInt(transform.position.y * 100f);		
	}		
}
