using System;
using System.Windows;
using BoardServerInterface;
using BoardSharedStructures;
using BoardUtilities.Globalization;

using System.Collections.Generic;
using BoardUtilities;
using System.Windows.Controls;
using System.Collections.ObjectModel;
#if (CLIENT)
using BoardClientLibrary;
#endif

namespace BoardClientLibrary
{
	public class CheckElement
	{
		public static bool DescriptionIsValid(string description, Entity entity)
		{
			return true;
		}

		public static bool CodeIsValid(string code, Entity entity)
		{
			if (string.IsNullOrEmpty(code))
				return false;

			if (code.Length > entity.CoreEntity.CodeWidth)
				return false;

			return true;
		}
			

		public static bool CodeExists(Element element, Entity entity, string DbName, object value, IList<Element> elements, ObservableCollection<Operation> pendingChanges)
		{
			//Adesso verifico le operazioni di modifica in sospeso perche' la stringa appena digitata potrebbe gia' esistere ma non
			//essere ancora stata salvata
			if (pendingChanges != null)
			{
				foreach (Operation operation in pendingChanges)
				{
					if (operation.Element.Code == (string)value)
					{
						if (operation is AddElementOperation)
							return true;
						else if (operation is EditElementOperation && operation.Element.Idx != element.Idx)
							return true;
					}
				}
			}


			if (entity.Caching)
			{
				foreach (Element other in elements)
				{
					if (element != other && other != null && other.Idx != element.Idx && other.Code != null && other.Code != null && other.Code == (string)value)
						return true;
				}
			}
			else
			{
				if (BoardServerInterface.BoardServerInterface.CodeExists(DbName, entity.Idx, element.Idx, (string)value))
					return true;
			}

			return false;
		}

	}


	public abstract class Operation
	{
		public abstract DBActionEnum Action { get; }
		public Element Element { get; set; }
	}

	public class AddElementOperation : Operation
	{
		public AddElementOperation(Element element)
		{
			Element = new Element(element.Idx, element.Code, element.Description);
		}

		public override string ToString()
		{
			return "Add: " + Element.Description + " [" + Element.Code + "]";
		}

		public override DBActionEnum Action
		{
			get { return DBActionEnum.Insert ; }
		}
	}

	public class RemoveElementOperation : Operation
	{
		public RemoveElementOperation(Element element)
		{
			Element = new Element(element.Idx, element.Code, element.Description);
		}

		public override string ToString()
		{
			return "Delete: " + Element.Description + " [" + Element.Code + "]";
		}

		public override DBActionEnum Action
		{
			get { return DBActionEnum.Delete ; }
		}
	}

	public class EditElementOperation : Operation
	{
		private string _originalCode;
		private string _originalDesc;

		public EditElementOperation(Element element, string originalCode, string originalDesc)
		{
			Element = new Element(element.Idx, element.Code, element.Description);

			_originalCode = originalCode;
			_originalDesc = originalDesc;
		}

		public override string ToString()
		{
			return "Edit: " + _originalDesc + " [" + _originalCode +  "] to " + Element.Description + " [" + Element.Code + "]";
		}

		public override DBActionEnum Action
		{
			get { return DBActionEnum.Update; }
		}
	}
}
