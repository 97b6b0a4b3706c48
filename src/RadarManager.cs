using UnityEngine;
using System.Collections.Generic;

public class RadarManager : MonoBehaviour
{
	public static RadarManager Instance;
	
	public class RadarBlip
	{
		public EnemyHandler Enemy;
		public EnemyHandler.AIState State;
		public bool IsAggro;
	}
	
	public GameObject RadarPanel;
	
	// One blip per soldier ID.
	public Dictionary<int, RadarBlip> Blips { get; private set; }
	
	void Awake()
	{
		Instance = this;
		Blips = new Dictionary<int, RadarBlip>();
	}
	
	public void SetRadarState(bool Shown)
	{
		RadarPanel.SetActive(Shown);
	}
	
	public void SetBlip(int ID, EnemyHandler Enemy, EnemyHandler.AIState State)
	{
		if (!Blips.ContainsKey(ID))
			Blips[ID] = new RadarBlip();
		
		Blips[ID].Enemy = Enemy;
		Blips[ID].State = State;
	}
	
	public void SetBlipAggro(int ID)
	{
		if (Blips.ContainsKey(ID))
			Blips[ID].IsAggro = true;
	}
	
	public void ClearBlips()
	{
		Blips.Clear();
	}
}
