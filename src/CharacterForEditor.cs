/*
 * Lets an attack be tried out in the editor: Start saves the starting position and spawns a dummy
 * enemy, AttackTest puts the character back there, targets that enemy and starts a move toward it,
 * and when MoveEnd reports the move done, Attack runs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CharacterForEditor : Character
{
    public GameObject m_weapon;
    public GameObject m_EnemyPrefab;

    private Vector3 startPos;
    private Enemy m_enemy;
    // Use this for initialization
    void Start()
    {
        Life = 10f;
        startPos = transform.position;
        CreateDummyEnemy();
    }
    public void CreateDummyEnemy()
    {
        // The enemy is reused unless missing or dead, so repeated tests don't pile up copies;
        // either way its life is reset and it is placed two units to the right.
        if (m_enemy == null || m_enemy.IsDeath)
        {
            m_enemy = CharacterPool.Instantiate(m_EnemyPrefab).GetComponent<Enemy>();
        }
        m_enemy.Life = 1f;
        m_enemy.Init(transform.position + Vector3.right * 2f, Enemy.eEnemyType.Normal, 0, 1f, false);

    }

    // Update is called once per frame
    protected virtual void Update()
    {
        ProcessMove();
        UpdateFlip();
    }

    protected override bool MoveEnd()
    {
        bool ret = base.MoveEnd();
        if( ret )
        {
            Attack();
        }
        return ret;
    }
    public void AttackTest()
    {
        transform.position = startPos;
        CreateDummyEnemy();
        SetAttack(m_enemy);
        SetMove(m_enemy != null? m_enemy.Position : transform.position + Vector3.right, 15f, false);
     
    }

} //class CharacterForEditor
