// Stand-in for the PSM SDK (Sce.PlayStation.Core.Services): in-app purchase that always answers unpaid.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Sce.PlayStation.Core.Environment;

namespace Sce.PlayStation.Core.Services
{
	public enum InAppPurchaseTicketType
	{
		Unlimited,
		Consumable,
	}

	public enum InAppPurchaseCommand
	{
		None,
		Purchase,
	}

	public class InAppPurchaseProduct
	{
		internal bool ticketValid;

		internal InAppPurchaseProduct (string label, string name)
		{
			Label = label;
			Name = name;
		}

		public string Label { get; private set; }
		public string Name { get; private set; }
		public string Price { get { return ""; } }
		public bool IsTicketValid { get { return ticketValid; } }
		// app.xml lists normal products only.
		public InAppPurchaseTicketType TicketType { get { return InAppPurchaseTicketType.Unlimited; } }
		public int ConsumableTicketCount { get { return 0; } }
	}

	public class InAppPurchaseProductList
	{
		internal List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct> ();

		public InAppPurchaseProduct this [int index] {
			get { return products [index]; }
		}

		public InAppPurchaseProduct this [string label] {
			get { return products.Find (p => p.Label == label); }
		}
	}

	// Every call finishes at once with Result OK. Tickets are invalid unless a test marks them.
	public class InAppPurchaseDialog : IDisposable
	{
		static HashSet<string> validTickets = new HashSet<string> ();

		// Tests only: the paid answer of the billing server for a product.
		public static void SetTicketValid (string label, bool valid = true)
		{
			if (valid)
				validTickets.Add (label);
			else
				validTickets.Remove (label);
		}

		public InAppPurchaseDialog ()
		{
			ProductList = new InAppPurchaseProductList ();
			foreach (var p in XDocument.Load ("/Application/app.xml").Descendants ("product"))
				ProductList.products.Add (new InAppPurchaseProduct ((string)p.Attribute ("label"), (string)p.Attribute ("name")));
			Command = InAppPurchaseCommand.None;
		}

		public CommonDialogState State { get { return CommonDialogState.Finished; } }
		public CommonDialogResult Result { get { return CommonDialogResult.OK; } }
		public bool IsProductInfoComplete { get; private set; }
		public bool IsTicketInfoComplete { get; private set; }
		public InAppPurchaseProductList ProductList { get; private set; }
		public InAppPurchaseCommand Command { get; private set; }

		public void GetProductInfo ()
		{
			IsProductInfoComplete = true;
		}

		public void GetTicketInfo ()
		{
			foreach (var p in ProductList.products)
				p.ticketValid = validTickets.Contains (p.Label);
			IsTicketInfoComplete = true;
		}

		// Nothing is paid here. The tickets are to be fetched again (GetTicketInfo).
		public void Purchase (string label)
		{
			Command = InAppPurchaseCommand.Purchase;
			IsTicketInfoComplete = false;
		}

		public void Dispose ()
		{
		}
	}
}
