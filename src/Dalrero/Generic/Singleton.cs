/*
 * Gives each MonoBehaviour subclass one globally reachable instance that is found or created on
 * first access. Instance first looks for an existing object of type T. Failing that, it builds one
 * from a prefab, builds it on a new GameObject, or builds nothing, depending on which marker
 * interface T implements. Awake and OnDestroy keep the cached reference in step with the object's
 * lifetime.
 */
using UnityEngine;
using Albevo;
namespace Dalrero.Generic
{
    /// <summary>Marks a singleton made from the prefab at Resources/SingletonPrefabs/(type name).</summary>
    public interface IPrefabSingleton { }

    /// <summary>Marks a singleton that is never created when the scene lacks one.</summary>
    public interface INotCreateSingleton { }

    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        static T instance = null;

        public static T Instance { get
            {
                // T derives from MonoBehaviour, so this comparison uses Unity's equality: a
                // destroyed instance reads as null and the lookup runs again.
                if (instance == null)
                {
                    var instances = FindObjectsOfType<T>();

                    if (instances == null || instances.Length <= 0)
                    {
                        if (typeof(IPrefabSingleton).IsAssignableFrom(typeof(T)))
                        {
                            //prefab创建方式
                            T temp = Resources.Load<T>("SingletonPrefabs/" + DataSaver.GetTypeName<T>());
                            // The prefab is loaded by the type's short name, for example
                            // Resources/SingletonPrefabs/MessageManager. Instantiate runs the
                            // clone's Awake, which also sets instance.
                            instance = Instantiate(temp);
                        }
                        else if (typeof(INotCreateSingleton).IsAssignableFrom(typeof(T)))
                        {
                            //单例不创建实例
                        }
                        else
                        {
                            //静态方式创建
                            instance = new GameObject(DataSaver.GetTypeName<T>()).AddComponent<T>();
                        }
                    }
                    else
                    {
                        // When several exist, the first one returned is kept and an error is
                        // logged.
                        instance = instances[0];
                        if (instances.Length > 1)
                        {
                            Debug.LogErrorFormat("There is more than one {0} in the scene!", typeof(T));
                        }
                    }                     
                }
                return instance;
            }
            protected set { instance = value; }
        }

        public static bool HasInstance
        {
            // Unlike Instance, this never searches for or creates an object.
            get { return instance != null; }
        }

        protected virtual void Awake()
        {
            // Each Awake overwrites the cached reference, so the object that woke last becomes the
            // instance.
            Instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            Instance = null;
        }
    }
}
