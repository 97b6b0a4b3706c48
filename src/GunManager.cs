using UnityEngine;
using System.Collections.Generic;

public class GunManager : MonoBehaviour
{
	public static GunManager Instance;
	
	public GameObject BulletPrefab;
	public int BulletPoolSize = 5;
	public GameObject GunModel;
	
	public List<GameObject> BulletPool { get; private set; }
	
	void Awake()
	{
		Instance = this;
		BulletPool = new List<GameObject>();
	}
	
	/// <summary>
	/// Replaces the pooled bullets with fresh, inactive copies of the bullet prefab.
	/// </summary>
	public void RecreatePools()
	{
		foreach (GameObject Bullet in BulletPool)
			Destroy(Bullet);
		BulletPool.Clear();
		
		for (int i = 0; i < BulletPoolSize; i++)
		{
			GameObject Bullet = Instantiate(BulletPrefab) as GameObject;
			Bullet.SetActive(false);
			BulletPool.Add(Bullet);
		}
	}
	
	public void HideGunModel(bool Hide)
	{
		GunModel.SetActive(!Hide);
	}
}
