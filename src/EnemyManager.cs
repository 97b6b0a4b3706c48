/*
 * Keeps the registry of spawned enemies, where each enemy's index in Enemies is its ID, and a
 * count of those still alive. SpawnEnemies adds an enemy and raises the count, EnemyDead lowers
 * it, and ClearEnemies destroys them all and resets both. Dead enemies stay in the list, so IDs
 * stay stable until a clear. Every 5 to 20 seconds, a random enemy is asked to taunt with a clip
 * that fits the mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager Instance;
    public List<EnemyHandler> Enemies = new List<EnemyHandler>();
    public int TotalAliveEnemies { get; private set; }
    public List<AudioClip> Taunts = new List<AudioClip>();
    public List<AudioClip> ZombieTaunts = new List<AudioClip>();
    private float LastTaunt;
    public Transform BossLevelTarget;
    
    void Awake()
    {
        Instance = this;
        LastTaunt = Random.Range(5f, 20f);
    }

    void Update()
    {
        LastTaunt -= Time.deltaTime;

        if(LastTaunt <= 0)
        {
            if (Enemies.Count > 0)
            {
                switch (GamemodeManager.Instance.CurrentMode)
                {
                    case GamemodeManager.Modes.Soldier:
                        // Random.Range with integers excludes the upper bound, so each pick is a
                        // valid index; the taunt list for the current mode must not be empty.
                        Enemies[Random.Range(0, Enemies.Count)].PlayTaunt(Taunts[Random.Range(0, Taunts.Count)]);
                        break;
                    case GamemodeManager.Modes.Zombie:
                        Enemies[Random.Range(0, Enemies.Count)].PlayTaunt(ZombieTaunts[Random.Range(0, ZombieTaunts.Count)]);
                        break;
                }
            }

            LastTaunt = Random.Range(5f, 20f);
        }
    }

    public void ClearEnemies()
    {
        foreach (EnemyHandler CurEnemy in Enemies)
        {
            // This should never be 'null'
            if (CurEnemy == null)
                continue;

            // A bullet parented under the enemy is detached first so it is not destroyed with the
            // body.
            BulletHandler CurBullet = CurEnemy.GetComponentInChildren<BulletHandler>();
            if (CurBullet != null)
                CurBullet.transform.parent = null;

            Destroy(CurEnemy.gameObject);
        }
        TotalAliveEnemies = 0;
        // Clearing the list restarts IDs at 0 for the next spawns.
        Enemies.Clear();

        if (RadarManager.Instance != null)
            RadarManager.Instance.ClearBlips();
    }

    public void EnemyDead()
    {
        TotalAliveEnemies--;
    }

    public void SpawnEnemies(GameObject Enemy, ShipHandler SetShipHandler = null)
    {
        EnemyHandler SelfHandler = Enemy.GetComponent<EnemyHandler>();
        Enemies.Add(SelfHandler);
        TotalAliveEnemies++;

        // Assume that this is for boats
        if (SetShipHandler != null)
        {
            // With a ship handler given, navigation stays off for this enemy.
            SelfHandler.GetComponent<NavMeshAgent>().enabled = false;
        }
        else
        {
            SelfHandler.GetComponent<NavMeshAgent>().enabled = true;
        }
    }

    public void AlertNearbyEnemies(Vector3 Position, float Distance, bool FullAlert = false)
    {
        foreach (EnemyHandler CurEnemy in Enemies)
        {
            // Distance must be strictly below the radius, and every listed enemy is tested, dead
            // ones included, since the alert calls do their own state checks.
            if (Vector3.Distance(CurEnemy.transform.position, Position) < Distance)
            {
                if (FullAlert)
                    CurEnemy.AlertEnemyFull();
                else
                    CurEnemy.AlertEnemy();
            }
        }
    }

    public EnemyHandler GetEnemyHandler(GameObject HitObject)
    {
        return HitObject.GetComponentInParent<EnemyHandler>();
    }

    /// <summary>
    /// Linear search by reference; -1 when the handler is not registered.
    /// </summary>
    public int GetEnemyHandlerID(EnemyHandler inEnemyHandler)
    {
        for (int i = 0; i < Enemies.Count; i++)
        {
            if (Enemies[i] == inEnemyHandler)
            {
                return i;
            }
        }

        return -1;
    }
}
