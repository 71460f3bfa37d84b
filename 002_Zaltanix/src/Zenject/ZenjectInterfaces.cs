/*
 * Declares the dependency-injection contracts. They cover binding conditions and finalizers, typed
 * factories with zero to three parameters, tick and initialization hooks, and installers. They
 * also cover prefab and instance providers, sub-container creation and validation, plus enums that
 * choose injection sources, scopes and binding targets.
 */
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>
    /// Returns whether a binding applies to the given injection context.
    /// </summary>
    public delegate bool BindingCondition(InjectContext c);

    public interface IBindingFinalizer
    {
        bool InheritInSubContainers { get; }
        void FinalizeBinding(DiContainer container);
    }

    /// <summary>
    /// Every generic factory extends the non-generic IFactory, so all of them can be held through
    /// one base type; the last type argument is always the product.
    /// </summary>
    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface IInstaller
    {
        void InstallBindings();
        bool IsEnabled { get; }
    }

    public interface ILateTickable
    {
        void LateTick();
    }

    public interface IPrefabInstantiator
    {
        List<TypeValuePair> ExtraArguments { get; }
        string GameObjectName { get; }
        string GameObjectGroupName { get; }
        /// <summary>
        /// Returns an enumerator of GameObject rather than the object itself, with arguments given
        /// as type-value pairs.
        /// </summary>
        IEnumerator<UnityEngine.GameObject> Instantiate(List<TypeValuePair> args);
        UnityEngine.Object GetPrefab();
    }

    public interface IPrefabProvider
    {
        UnityEngine.Object GetPrefab();
    }

    public interface IProvider
    {
        Type GetInstanceType(InjectContext context);
        /// <summary>
        /// Extra arguments arrive as type-value pairs, the same form used by ExtraArguments and
        /// CreateSubContainer, and results come back as an enumerator of instance lists.
        /// </summary>
        IEnumerator<List<object>> GetAllInstancesWithInjectSplit(InjectContext context, List<TypeValuePair> args);
    }

    public interface ISubContainerCreator
    {
        DiContainer CreateSubContainer(List<TypeValuePair> args);
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface IValidatable
    {
        void Validate();
    }

    /// <summary>
    /// Any is first, so it is the enum's default value.
    /// </summary>
    public enum InjectSources
    {
        Any,
        Local,
        Parent,
        AnyParent
    }

    public enum InvalidBindResponses
    {
        Assert,
        Skip
    }

    public enum LoadSceneContainerMode
    {
        None,
        Child,
        Sibling
    }

    public enum MouseButtons
    {
        None,
        Left,
        Right,
        Middle
    }

    /// <summary>
    /// Transient is first, so it is the enum's default value.
    /// </summary>
    public enum ScopeTypes
    {
        Transient,
        Singleton,
        Cached
    }

    public enum SingletonTypes
    {
        To,
        ToMethod,
        ToSubContainerMethod,
        ToSubContainerInstaller,
        ToInstance,
        ToPrefab,
        ToPrefabResource,
        ToFactory,
        ToGameObject,
        ToComponent,
        ToComponentGameObject,
        ToGetter,
        ToResolve,
        ToResource,
        ToSubContainerPrefab,
        ToSubContainerPrefabResource
    }

    public enum ToChoices
    {
        Self,
        Concrete
    }
}
