using UnityEngine;

/// <summary>
/// A fired bullet; it flies straight along its forward axis.
/// </summary>
public class BulletHandler : MonoBehaviour
{
	public float Speed = 800f;
	
	void Update()
	{
		transform.position += transform.forward * Speed * Time.deltaTime;
	}
}
