/*
 * Wraps a GeneratorConfig and routes int-valued events to the two callbacks passed to
 * InitGenerator. The input callback is registered under inputAction and the output callback under
 * outputAction, each in a UnityEvent kept in a dictionary keyed by action. TriggerEvent invokes
 * the event stored for the given action and does nothing for an action with no registration, such
 * as CRITICAL with the default keys. InitGenerator must run before TriggerEvent, because the
 * dictionary stays null until then.
 */
using Gameplay.Upgrades.Generator;
using UnityEngine;
using Common.Managers;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Gameplay.Upgrades.Generator
{
	public class Generator
	{
		public enum Action
		{ 
			INPUT,
			OUTPUT,
			CRITICAL
		}
		
		/// <summary>
		/// These keys are read when InitGenerator registers the callbacks. If inputAction and
		/// outputAction are set equal, both callbacks share one event and both fire on a single
		/// trigger.
		/// </summary>
		public Action inputAction = Action.INPUT;
        public Action outputAction = Action.OUTPUT;
        public Action customAction = Action.CRITICAL;

		public GeneratorConfig config;
		
		private Dictionary<Action, GeneratorEvent> _eventDictionary;
		private UnityAction<int> _inputEvent;
		private UnityAction<int> _outputEvent;

		public Generator(GeneratorConfig config)
		{
			this.config = config;
		}

		public virtual void InitGenerator(UnityAction<int> inputEvent, UnityAction<int> outputEvent)
		{
			_inputEvent = inputEvent;
			_outputEvent = outputEvent;
			
			InitListeners();
		}

		private void InitListeners()
		{
			// Created anew, so a repeated InitGenerator (a building rebuilt after a soft reset)
			// replaces the listeners of the destroyed one.
			_eventDictionary = new Dictionary<Action, GeneratorEvent>();

			StartListening(_inputEvent, inputAction);
			StartListening(_outputEvent, outputAction);
		}
		
		private void StartListening(UnityAction<int> listener, Action eventName = Action.OUTPUT)
        {
            GeneratorEvent thisEvent;
            if (_eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.AddListener(listener);
            }
            else
            {
				thisEvent = new GeneratorEvent();
				thisEvent.AddListener(listener);
				_eventDictionary.Add(eventName, thisEvent);
            }
        }

        private void StopListening(UnityAction<int> listener, Action eventName = Action.OUTPUT)
        {
            GeneratorEvent thisEvent;
            if (_eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.RemoveListener(listener);
            }
        }

        public virtual void TriggerEvent(Action eventName, int arg = 1)
        {
            GeneratorEvent thisEvent;
            if (_eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.Invoke(arg);
            }
        }
	}

	public class GeneratorEvent : UnityEvent<int>
	{
	}
}
