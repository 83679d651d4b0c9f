/*
 * Asset-menu installer that binds the serialized ball masters and game config as instances in the
 * project container. Those instances are what [Inject] fields of these types receive.
 */
using UniRx;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "ProjectContextScriptableObjectInstaller", menuName = "Installers/ProjectContextScriptableObjectInstaller")]
public class ProjectContextScriptableObjectInstaller : ScriptableObjectInstaller<ProjectContextScriptableObjectInstaller>
{
    [SerializeField]
    Balls.BallMasters _ballMasters;

    [SerializeField]
    Config.GameConfig _config;

    public override void InstallBindings()
    {
        Container.Bind<Balls.BallMasters>().FromInstance(_ballMasters);
        Container.Bind<Config.GameConfig>().FromInstance(_config);
    }
}
