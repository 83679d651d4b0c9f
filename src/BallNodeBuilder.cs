/*
 * Rebuilds the ball shop list: it clears the existing children, then creates, injects and
 * initializes one node for each ball master.
 */
using Balls;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

public class BallNodeBuilder : MonoBehaviour
{
    [Inject]
    DiContainer _container;

    [Inject]
    BallMasters _ballMasters;

    [SerializeField]
    GameObject _ballNodePrefab;

    void Start()
    {
        DestroyChildren();

        foreach (var b in _ballMasters.Items)
        {
            var go = Instantiate(_ballNodePrefab, transform);
            var n = go.GetComponent<BallNode>();
            // Injection must come before Initialize, which uses the node's injected stock and
            // wallet.
            _container.InjectGameObject(go);
            n.Initialize(b);
        }
    }

    [Button("Delete All Children")]
    void DestroyChildren()
    {
        // The count is read first. Destroy takes effect at the end of the frame, so GetChild(i)
        // still finds every child during the loop.
        var childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
