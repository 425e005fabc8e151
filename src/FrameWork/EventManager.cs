/*
 * Routes integer events and named commands through static, lazily created collections without any
 * locking. Controllers and entities subscribe to the IDs in their EventList. dispatchEvent calls
 * the controllers for an ID first, then the entities, then plain Action callbacks. An entity is
 * linked to its controller as CurrentEntity. If the entity has no controller when it registers, it
 * waits in BeforeCtrlEntity until a controller of its ControllerType registers. Commands are keyed
 * by type full name: the first use of CommandHash creates an instance of each non-MonoBehaviour
 * ICommand type and adds any that are ILoop to the loop lists, and entities that implement
 * ICommand claim a free slot. update(isFixed) runs the running loops of the matching list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FrameWork
{
    public class EventManager
    {
        /// <summary>
        /// Maps an event ID to the controllers subscribed to it.
        /// </summary>
        private static Dictionary<int, List<IController>> _controllerHash;
        private static Dictionary<int, List<IEntity>> _entityHash;
        private static Dictionary<int, List<Action<object>>> _actionHash;
        /// <summary>
        /// Keyed by type FullName, so only one controller per type can be looked up.
        /// </summary>
        private static Dictionary<string, IController> _controllers;
        private static Dictionary<string, ICommand> _commandHash;
        private static List<ILoop> _updateLoops;
        private static List<ILoop> _fixedLoops;
        /// <summary>
        /// Holds entities that registered while entity.Controller was null, until
        /// registerController finds a matching controller.
        /// </summary>
        private static List<IEntity> _beforeCtrlEntity;


        public EventManager()
        {

        }

        /// <summary>
        /// 注册控制器
        /// </summary>
        /// <param name="controller"></param>
        public static void registerController(IController controller)
        {
            // Each ID in EventList subscribes the controller once; repeated IDs or a repeated
            // registration are ignored by addController.
            if (controller.EventList != null && controller.EventList.Count > 0)
            {
                for (int j = 0; j < controller.EventList.Count; j++)
                {
                    addController(controller.EventList[j], controller);
                }
            }
            string key = controller.GetType().FullName;
            // A second controller of an already stored type is not stored here, but the loop above
            // still subscribed it to its events.
            if (!Controllers.ContainsKey(key))
            {
                Controllers.Add(key, controller);
            }

            if (BeforeCtrlEntity.Count > 0)
            {
                // Walks backwards so removal inside the loop skips nothing; if the entities at
                // indexes 0 and 2 both match, index 2 is assigned first and index 0 last, so
                // CurrentEntity ends as the entity at index 0.
                for (int i = BeforeCtrlEntity.Count - 1; i >= 0; i--)
                {
                    IEntity entity = BeforeCtrlEntity[i];

                    // This is exact Type equality, so a controller of a derived type does not pick
                    // up an entity whose ControllerType names the base type.
                    if (entity.ControllerType == controller.GetType())
                    {
                        controller.CurrentEntity = entity;
                        BeforeCtrlEntity.Remove(entity);
                    }
                }
            }
        }

        /// <summary>
        /// 注册实体
        /// </summary>
        /// <param name="entity"></param>
        public static void registerEntity(IEntity entity)
        {
            if (entity.EventList != null && entity.EventList.Count > 0)
            {
                for (int j = 0; j < entity.EventList.Count; j++)
                {
                    addEntity(entity.EventList[j], entity);
                }
            }
            IController controller=entity.Controller;
            if (controller != null)
            {
                // An entity registered later for the same controller replaces the previous
                // CurrentEntity.
                controller.CurrentEntity = entity;
            }
            else
            {
                // This guard keeps a re-registered entity from being queued twice.
                if(!BeforeCtrlEntity.Contains(entity))
                    BeforeCtrlEntity.Add(entity);
            }
            // For non-MonoBehaviour command types, the CommandHash getter has already filled the
            // slot, so in that case the entity does not replace it.
            addEntityCmd(entity);
        }


        public static void unregisterEntity(IEntity entity)
        {
            if (entity.EventList != null && entity.EventList.Count > 0)
            {
                for (int j = 0; j < entity.EventList.Count; j++)
                {
                    removeEntity(entity.EventList[j], entity);
                }
            }
            IController controller = entity.Controller;
            if (controller != null)
            {
                // This clears CurrentEntity without checking that it still refers to this entity.
                controller.CurrentEntity = null;
            }
            BeforeCtrlEntity.Remove(entity);
            removeEntityCmd(entity);
        }

        /// <summary>
        /// 注册函数
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventAction"></param>
        public static void addAction(int eventID, Action<object> eventAction)
        { 
            List<Action<object>> actionlist;
            if (ActionHash.ContainsKey(eventID))
            {
                actionlist = ActionHash[eventID];
            }
            else
            {
                actionlist = new List<Action<object>>();
                ActionHash.Add(eventID, actionlist);
            }
            // Delegate equality compares the target and the method, so the same method on the same
            // object is added only once per ID.
            if (!actionlist.Contains(eventAction))
            {
                actionlist.Add(eventAction);
            }
        }

        /// <summary>
        /// 去掉函数监测
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventAction"></param>
        public static   void removeAction(int eventID, Action<object> eventAction)
        {
            // An unknown ID or an unregistered action is ignored, and emptied lists stay in the
            // dictionary.
            if (ActionHash.ContainsKey(eventID))
            {
                List<Action<object>> actionlist = ActionHash[eventID];
                if (actionlist.Contains(eventAction))
                {
                    actionlist.Remove(eventAction);
                }
            }
        }

        /// <summary>
        /// A loop() must not add or remove loops in the list being run, because the List enumerator
        /// throws InvalidOperationException when its list changes during foreach.
        /// </summary>
        public static void  update(bool isFixed)
        {
            if (isFixed)
            {
                if (FixedLoops.Count > 0)
                {
                    foreach (var item in FixedLoops)
                    {
                        // IsRunning is checked on every call, so a paused loop stays registered
                        // without running.
                        if (item.IsRunning)
                        {
                            item.loop();
                        }
                    }
                }
            }
            else
            {
                if (UpdateLoops.Count > 0)
                {
                    foreach (var item in UpdateLoops)
                    {
                        if (item.IsRunning)
                        {
                            item.loop();
                        }
                    }
                }
            }
        }
        

        public static void addLoop(ILoop loop)
        {
            // removeLoop chooses a list from the LoopInFixed value at the time of removal, so that
            // value must stay the same while the loop is registered; adding the same loop twice
            // makes it run twice per call.
            if (loop.LoopInFixed)
            {
                FixedLoops.Add(loop);
            }
            else
            {
                UpdateLoops.Add(loop);
            }
        }

        public static void removeLoop(ILoop loop)
        {
            if (loop.LoopInFixed)
            {
                if (FixedLoops.Contains(loop))
                {
                    FixedLoops.Remove(loop);
                }
            }
            else
            {
                if (UpdateLoops.Contains(loop))
                {
                    UpdateLoops.Remove(loop);
                }
            }

        }

        /// <summary>
        /// 发送消息给控制器和实体类
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="paramList"></param>
        public static void dispatchEvent(int eventID, params object[] paramList)
        {
            // The index loops re-read Count on each step, so a listener added to the same list
            // during dispatch is also called in this dispatch.
            if (ControllerHash.ContainsKey(eventID))
            {
                List<IController> list = ControllerHash[eventID];
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].handleEvent(eventID, paramList);
                }
            }

            if (EntityHash.ContainsKey(eventID))
            {
                List<IEntity> list = EntityHash[eventID];
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].handleEvent(eventID, paramList);
                }
            }

            if (ActionHash.ContainsKey(eventID))
            {
                List<Action<object>> list = ActionHash[eventID];
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null)
                    {
                        // Actions receive only the first parameter: dispatchEvent(5, a, b) calls
                        // action(a), and dispatchEvent(5) calls action(null).
                        if (paramList.Length > 0)
                        {
                            list[i](paramList[0]);
                        }
                        else
                        {

                            list[i](null);
                        }
                    }
                }
            }
        }

        public static void dispatchCmd(string cmdName, params object[] paramList)
        {
            // An unknown name or a null command is ignored without any error.
            if (CommandHash.ContainsKey(cmdName))
            {
                ICommand command = CommandHash[cmdName];
                if (command != null)
                {
                    command.execute(paramList);
                }
            }
        }


        public static IController getController(Type type)
        {
            // Returns null for a null type or an unregistered type name.
            if (type == null)
            {
                return null;
            }
            string typeName = type.FullName;
            if (Controllers.ContainsKey(typeName))
            {
                return Controllers[typeName];
            }
            return null;
    
        }

        public static T getController<T>() where T : class, IController
        {
            return getController(typeof(T)) as T;
        }

        public static void dispatchCmd<T>(params object[] paramList) where T : ICommand
        {
            Type type = typeof(T);
            // This uses the same FullName key that the CommandHash getter and addEntityCmd store,
            // so dispatchCmd<T> reaches the instance held for T.
            string name = type.FullName;
            dispatchCmd(name,paramList);
        }

        /// <summary>
        /// 给所有在监听消息ID的控制器注册
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="control"></param>
        private static void addController(int eventID, IController control)
        {
            List<IController> list;
            if (ControllerHash.ContainsKey(eventID))
            {
                list = ControllerHash[eventID];
            }
            else
            {
                list = new List<IController>();
                ControllerHash.Add(eventID, list);
            }

            if (!list.Contains(control))
            {
                list.Add(control);
            }

        }
     

        private static void addEntity(int eventID, IEntity entity)
        {
            List<IEntity> list;
            if (EntityHash.ContainsKey(eventID))
            {
                list = EntityHash[eventID];
            }
            else
            {
                list = new List<IEntity>();
                EntityHash.Add(eventID, list);
            }

            if (!list.Contains(entity))
            {
                list.Add(entity);
            }
        }

        private static void addEntityCmd(IEntity entity)
        {
            // Only entity types assignable to ICommand take part; others are skipped.
            if (TypeUtils.IsAssignable(typeof(ICommand), entity.GetType()))
            {
                string name = entity.GetType().FullName;
                if (!CommandHash.ContainsKey(name))
                {
                    CommandHash.Add(name, entity as ICommand);
                }
            }
        }

        private static void removeEntity(int eventID, IEntity entity)
        {
            if (EntityHash.ContainsKey(eventID))
            {
                List<IEntity> list = EntityHash[eventID];
                if (list.Contains(entity))
                {
                    list.Remove(entity);
                }
            }
        }

        private static void removeEntityCmd(IEntity entity)
        {
            if (TypeUtils.IsAssignable(typeof(ICommand), entity.GetType()))
            {
                string name = entity.GetType().FullName;
                // Only the entity that holds the slot gives it up.
                if (CommandHash.ContainsKey(name) && CommandHash[name] == entity as ICommand)
                {
                    CommandHash.Remove(name);
                }
            }
        }


        /// <summary>
        /// Each collection property creates its static store on first access, and that store is
        /// shared by the whole application.
        /// </summary>
        public static Dictionary<int, List<IController>> ControllerHash
        {
            get
            {
                if (_controllerHash == null)
                {
                    _controllerHash = new Dictionary<int, List<IController>>();
                }
                return _controllerHash;

            }
        }

 

        public static Dictionary<string, IController> Controllers
        {
            get
            {
                if (_controllers == null)
                {
                    _controllers = new Dictionary<string, IController>();
                }
                return _controllers;
            }
        }

        public static Dictionary<int, List<IEntity>> EntityHash
        {
            get
            {
                if (_entityHash == null)
                {
                    _entityHash = new Dictionary<int, List<IEntity>>();
                }
                return _entityHash;
            }
        }

        public static Dictionary<int, List<Action<object>>> ActionHash
        {
            get
            {
                if (_actionHash == null)
                {
                    _actionHash = new Dictionary<int, List<Action<object>>>();

                }
                return _actionHash;
            }
        }

        public static Dictionary<string, ICommand> CommandHash
        {
            get
            {
                if (_commandHash == null)
                {
                    _commandHash = new Dictionary<string, ICommand>();
                    // This runs on the first use of CommandHash, which can come from dispatchCmd
                    // or from registerEntity through addEntityCmd, so every command instance is
                    // created at that moment.
                    List<Type> list = TypeUtils.GetAssignableTypes(typeof(ICommand));
                    foreach (Type item in list)
                    {
                        if (!_commandHash.ContainsKey(item.FullName))
                        {
                            if (!TypeUtils.IsAssignable(typeof(MonoBehaviour), item))//mono脚本会在view层有实列
                            {
                                // Activator.CreateInstance throws MissingMethodException when the
                                // type has no public parameterless constructor.
                                ICommand instance = (ICommand)Activator.CreateInstance(item);
                                // Commands that are also loops start in UpdateLoops or FixedLoops
                                // as soon as they are created.
                                if (instance is ILoop) addLoop(instance as ILoop);
                                _commandHash.Add(item.FullName, instance);
                            }
                        }
                    }
                }
                return _commandHash;
            }
        }

        public static List<IEntity> BeforeCtrlEntity
        {
            get
            {
                if (_beforeCtrlEntity == null)
                {
                    _beforeCtrlEntity = new List<IEntity>();
                }
                return _beforeCtrlEntity;
            }
        }


        public static List<ILoop> UpdateLoops
        {
            get
            {
                if (_updateLoops == null)
                {
                    _updateLoops = new List<ILoop>();
                }
                return _updateLoops;
            }
        }

        public static List<ILoop> FixedLoops
        {
            get
            {
                if (_fixedLoops == null)
                {
                    _fixedLoops = new List<ILoop>();
                }
                return _fixedLoops;
            }
        }
    }
}
