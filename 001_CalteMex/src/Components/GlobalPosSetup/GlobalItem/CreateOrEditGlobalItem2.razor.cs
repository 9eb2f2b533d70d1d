/*
 * A Blazor form component that edits a glitem item in place. It binds an EditContext to whatever
 * model the parent passes. Once IsJsReady is true and CompId and CompGroupId are filled, it loads
 * option lists for every property that carries FormDropdownAttribute. Tax dropdown handlers write
 * a name, rate and order into purchase slots 11–14; when SamePurchaseSaleTax is true they also
 * write the matching selling slots 21–24. Changes then go through a shared 120 ms debounce into
 * CPCal or SPCal, which compute compound-tax prices on a detached copy and copy back only the two
 * price fields. Focus requests are queued and carried out after the next render.
 */
using System.Reflection;
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public partial class CreateOrEditGlobalItem2 : BasePage
    {
		#region Parameters
		[Inject]
        private HttpClient Http { get; set; } = default!;

        /// <summary>
        /// Supplies the option list for each attributed property in LoadDropdownsAsync, given the
        /// attribute's ApiName and ApiUrl plus the current values of its parent properties.
        /// </summary>
        [Inject] private FormDropdownService2 DropdownService { get; set; } = default!;
        /// <summary>
        /// The handlers below mutate this same instance rather than a copy, so the parent's
        /// reference reflects every edit without a callback.
        /// </summary>
        [Parameter]
        public glitem ItemModel { get; set; } = new();

        /// <summary>
        /// Keyed by glitem property name. UpdateTaxRate and GetTaxRateFromDropdown read the
        /// "TaxRate" entry and turn a selected value into a numeric rate by parsing its display
        /// text.
        /// </summary>
        private readonly Dictionary<string, List<DropDownItem>> _dropdowns =
            new();
		#endregion


		#region Variables

		/// <summary>
		/// Section flags are changed only by RemoveCostDiv, ShowCostDiv and HideShowSTax; they
		/// start with the cost-price and same-tax sections shown.
		/// </summary>
		private bool CostPriceDivVisible = true;
		bool ItemPricingDetailVisible =
			true;

		bool SamePurchaseSaleTaxDivVisible =
			true;

		private bool ShowCPDivVisible;
		private bool SalesTaxVisible;

        /// <summary>
        /// Index i controls tax slot i+1. AddTax reveals the first hidden slot, and
        /// SetTaxVisibility hides a slot by its number. Both arrays are replaced in OnInitialized.
        /// </summary>
        private bool[] PurchaseTaxVisibility = new bool[4];
		private bool[] SaleTaxVisibility = new bool[4];

		/// <summary>
		/// Rebuilt together with the message store whenever the parent supplies a different model
		/// instance, so validation state never refers to an earlier model.
		/// </summary>
		private EditContext _editContext;
		private ValidationMessageStore _messageStore;
		private glitem? _lastModel;

		/// <summary>
		/// Incremented once at the end of each LoadDropdownsAsync run and changed nowhere else.
		/// </summary>
		private int _dropdownRenderKey;

		/// <summary>
		/// Set by the checkbox handlers and consumed in OnAfterRenderAsync, so focus moves only
		/// after the DOM shows the toggled fields.
		/// </summary>
		private string? _pendingFocusId;
		private bool _dropdownsLoaded;
		/// <summary>
		/// The "CompId|CompGroupId" key of the last load; dropdowns are fetched again only when
		/// this key changes.
		/// </summary>
		private string? _lastDropdownKey;

		#endregion

		#region EventCallBack

		/// <summary>
		/// Raised by Submit with the live ItemModel.
		/// </summary>
		[Parameter]
		public EventCallback<glitem> OnSave { get; set; }



		/// <summary>
		/// Receives the full GetItemCP result copy, including tax and discount amounts that CPCal
		/// does not write back to ItemModel.
		/// </summary>
		[Parameter]
		public EventCallback<glitem> OnCPCalculated { get; set; }

		/// <summary>
		/// Last detached results from CPCal and SPCal; each is replaced on every run.
		/// </summary>
		glitem? _cpResult;
		glitem? _spResult;


		/// <summary>
		/// One row per tax slot during a price calculation. Name is a slot label, Order selects
		/// which compounding group the rate belongs to, and TaxAmount holds that slot's computed
		/// tax.
		/// </summary>
		public class TaxList
		{
			public string Name { get; set; }
			public int? Order { get; set; }
			public decimal? TaxRate { get; set; }
			public decimal? TaxAmount { get; set; }
			public decimal? TaxAmount1 { get; set; }

		}

		/// <summary>
		/// Gates both dropdown loading and Submit; nothing is fetched or saved while it is false.
		/// </summary>
		[Parameter]
		public bool IsJsReady { get; set; }

		#endregion

		/// <summary>
		/// Only the first purchase slot and the first selling slot start visible. The nullable
		/// checkbox flags get a definite false, so bindings and the "== true" checks see a value.
		/// This runs once, for the initial ItemModel only; a later model from the parent keeps its
		/// nulls.
		/// </summary>
		protected override void OnInitialized()
		{
			// Force default visibility
			PurchaseTaxVisibility =
		  [
			  true,
			false,
			false,
			false
		  ];

			SaleTaxVisibility =
			[
				true,
				  false,
				  false,
				  false
			];

			if (ItemModel.CalCPBeforetax == null)
				ItemModel.CalCPBeforetax = false;

			if (ItemModel.SamePurchaseSaleTax == null)
				ItemModel.SamePurchaseSaleTax = false;

			if (ItemModel.ShowCostPrice == null)
				ItemModel.ShowCostPrice = false;

			if (ItemModel.HideCostPrice == null)
				ItemModel.HideCostPrice = false;

		}

		/// <summary>
		/// The check uses ReferenceEquals, so a parent that mutates the same instance keeps the
		/// current context and its messages; only a new instance triggers a rebind. Nothing is
		/// awaited, so the method completes synchronously.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			// Re-bind form on parent change
			if (!ReferenceEquals(_lastModel, ItemModel))
			{
				_lastModel = ItemModel;
				_editContext = new EditContext(ItemModel);
				_messageStore = new ValidationMessageStore(_editContext);
			}

		}

		/// <summary>
		/// For example, CompId "C1" and CompGroupId "G2" give "C1|G2". Either part changing
		/// triggers a reload.
		/// </summary>
		private string GetDropdownKey()
			=> $"{ItemModel.CompId}|{ItemModel.CompGroupId}";

		/// <summary>
		/// Runs after every render. A queued focus goes first, then dropdowns load at most once per
		/// key. For example, while IsJsReady is false it returns early. Once the parent sets
		/// IsJsReady and both ids, the key moves off null and one load starts. The StateHasChanged
		/// re-render that follows finds the same key and stops, so renders do not loop.
		/// </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (_pendingFocusId is not null)
			{
				// focusElement is a page-level JS function reached through JS from BasePage. The
				// id is cleared only after the call returns.
				await JS.InvokeVoidAsync("focusElement", _pendingFocusId);
				_pendingFocusId = null;
			}

			if (!CanLoadDropdowns())
				return;

			var key = GetDropdownKey();

			if (_lastDropdownKey != key)
			{
				// The key is stored before the await, so a render that happens during the load
				// sees a matching key and does not start a second load.
				_lastDropdownKey = key;
				await LoadDropdownsAsync();
				StateHasChanged();
			}
		}

		private bool CanLoadDropdowns()
		{
			// Whitespace-only ids count as missing.
			return IsJsReady &&
				   !string.IsNullOrWhiteSpace(ItemModel.CompId) &&
				   !string.IsNullOrWhiteSpace(ItemModel.CompGroupId);
		}


		/// <summary>
		/// Scans glitem for every property with FormDropdownAttribute and fetches each list in
		/// turn, one request at a time. For each property it gathers the current values of the
		/// properties named in DependsOn. For example, DependsOn ["CompId"] with CompId "C1" sends
		/// {"CompId":"C1"}. A property with an empty DependsOn is always fetched, with an empty
		/// dictionary.
		/// </summary>
		private async Task LoadDropdownsAsync()
		{


			var dependentProps = typeof(glitem)
				.GetProperties()
				.Where(p =>
					p.GetCustomAttribute<FormDropdownAttribute>() != null
				);

			foreach (var prop in dependentProps)
			{
				var attr =
					prop.GetCustomAttribute<FormDropdownAttribute>()!;

				var dependsValues = new Dictionary<string, string>();
				bool skip = false;

				foreach (var dependsProp in attr.DependsOn)
				{
					var value =
						typeof(glitem)
							.GetProperty(dependsProp)
							?.GetValue(ItemModel)
						?.ToString();

					// A null or empty parent value, or a DependsOn name with no matching property
					// (GetProperty returns null), blocks the fetch for this property.
					if (string.IsNullOrEmpty(value))
					{
						// parent not selected
						skip = true;
						break;
					}

					dependsValues[dependsProp] = value;
				}

				if (skip)
				{
					// clear dependent dropdown
					_dropdowns[prop.Name] = new List<DropDownItem>();
					continue;
				}

				
				// Overwrites the previous list for this property; the service result is stored as
				// returned.
				_dropdowns[prop.Name] =
					 await DropdownService.GetAsync(
						attr.ApiName,
						attr.ApiUrl,
						dependsValues
					);
			}

			_dropdownRenderKey++;

			// InvokeAsync schedules the re-render on the renderer's context, because the awaits
			// above may resume elsewhere.
			await InvokeAsync(StateHasChanged);
		}
		private ValueTask FocusAsync(string id) => JS.InvokeVoidAsync("focusElement", id);
		//Cost Price CheckBoxChange Event


		private Task OnCPCheckboxChanged()
		{
			// The field not being typed is zeroed, and focus goes to the one the user now enters.
			// For example, checking "before tax" zeros CPAfterTax and focuses CPBeforeTax. CPCal
			// is started without being awaited; it opens with Task.Yield, so the recalculation
			// continues after this handler has returned.
			if (ItemModel.CalCPBeforetax == true)
			{
				ItemModel.CPAfterTax = 0;
				_pendingFocusId = "CPBeforeTax";
			}
			else
			{
				ItemModel.CPBeforeTax = 0;
				_pendingFocusId = "CPAfterTax";
			}

			CPCal();
			return Task.CompletedTask;
		}


		// Selling Check box change Event
		private Task OnSPCheckboxChanged()
		{
			// Only moves focus. Unlike the cost-price handler, it zeros nothing and starts no
			// recalculation.
			_pendingFocusId = ItemModel.CalSPBeforeTax == true
				? "SRPBeforeTax"
				: "SRPAfterTax";

			return Task.CompletedTask;
		}
		/// <summary>
		/// Decimalplaces is the percent divisor and Quan supplies the "1 +" term. Rates are summed
		/// per Order 1–4, and each group multiplies the price by (100 + rate)/100. The base is
		/// (price − amount discount) × (100 − cash − scheme)/100. A slot whose Order is 0 or
		/// outside 1–4 adds no rate and keeps a null TaxAmount, which rounds to 0. Two slots with
		/// Order 1 at 9% each form one 1.18 factor.
		/// </summary>
		public glitem GetItemCP(glitem Item)
		{
			int Decimalplaces = 100;
			int Quan = 1;
			Item = ReturnCPValue(Item);
			List<TaxList> TaxList = new();
			TaxList t;
			t = new TaxList();
			t.Name = "T1";
			t.Order = Item.TaxOrder11;
			t.TaxRate = Item.TaxRate11;
			TaxList.Add(t);

			t = new TaxList();
			t.Name = "T2";
			t.Order = Item.TaxOrder12;
			t.TaxRate = Item.TaxRate12;
			TaxList.Add(t);

			t = new TaxList();
			t.Name = "T3";
			t.Order = Item.TaxOrder13;
			t.TaxRate = Item.TaxRate13;
			TaxList.Add(t);

			t = new TaxList();
			t.Name = "T4";
			t.Order = Item.TaxOrder14;
			t.TaxRate = Item.TaxRate14;
			TaxList.Add(t);

			decimal? TaxAP1 = 0;
			decimal? TaxAP2 = 0;
			decimal? TaxAP3 = 0;
			decimal? TaxAP4 = 0;
			foreach (var TL in TaxList)
			{
				switch (TL.Order)
				{
					case 1:
						TaxAP1 = TaxAP1 + TL.TaxRate;
						break;
					case 2:
						TaxAP2 = TaxAP2 + TL.TaxRate;
						break;
					case 3:
						TaxAP3 = TaxAP3 + TL.TaxRate;
						break;
					case 4:
						TaxAP4 = TaxAP4 + TL.TaxRate;
						break;
				}
			}

			// Forward direction. For example, before-tax 100, amount discount 10, cash 5, scheme 5
			// and one 18% tax give 90 × 0.9 = 81, then 81 × 1.18 = 95.58.
			if (Item.CalCPBeforetax == true)
			{
				Item.CPAfterTax = (Item.CPBeforeTax - Item.AmountDiscountPurchase)
							* ((Decimalplaces - (Item.CashDiscountPurchase + Item.SchemePurchase)) / Decimalplaces);

				Item.CPAfterTax = Item.CPAfterTax * ((Decimalplaces + TaxAP1) / Decimalplaces);
				Item.CPAfterTax = Item.CPAfterTax * ((Decimalplaces + TaxAP2) / Decimalplaces);
				Item.CPAfterTax = Item.CPAfterTax * ((Decimalplaces + TaxAP3) / Decimalplaces);
				Item.CPAfterTax = Item.CPAfterTax * ((Decimalplaces + TaxAP4) / Decimalplaces);

				Item.CPAfterTax = Math.Round(Convert.ToDecimal(Item.CPAfterTax), 2);
			}//if condition end for Before Tax Calculation
			else
			{
				// Reverse of the forward formula. For example, 95.58 / (0.9 × 1.18) = 90, plus the
				// amount discount 10, gives 100. If cash plus scheme equals 100, the divisor is
				// zero and decimal division throws.
				Item.CPBeforeTax = Item.CPAfterTax
						 / (((Decimalplaces - (Item.CashDiscountPurchase + Item.SchemePurchase)) / Decimalplaces)
							* ((Decimalplaces + TaxAP1) / Decimalplaces)
							* ((Decimalplaces + TaxAP2) / Decimalplaces)
							* ((Decimalplaces + TaxAP3) / Decimalplaces)
							* ((Decimalplaces + TaxAP4) / Decimalplaces))
						 + Item.AmountDiscountPurchase;
				Item.CPBeforeTax = Math.Round(Convert.ToDecimal(Item.CPBeforeTax), 2);
			}
			// Both discount amounts use the before-tax price after rounding. With a price of 100
			// and 5%, each is 5.00.
			Item.SchemePurchaseAmt = Math.Round(Convert.ToDecimal(Item.CPBeforeTax * Item.SchemePurchase / Decimalplaces), 2);
			Item.CashDiscountPurchaseAmt = Math.Round(Convert.ToDecimal(Item.CPBeforeTax * Item.CashDiscountPurchase / Decimalplaces), 2);

			foreach (var TL in TaxList)
			{

				// A slot's tax is its own rate applied to the discounted base, scaled by 1 plus
				// the summed rates of lower orders. For example, with a base of 100, T1 10% at
				// order 1 and T2 5% at order 2, the slot amounts are 10 and 100 × 1.10 × 5/100 =
				// 5.5.
				switch (TL.Order)
				{
					case 1:
						TL.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase)
						  * ((Decimalplaces - (Item.CashDiscountPurchase + Item.SchemePurchase)) / Decimalplaces)
						  * TL.TaxRate / Decimalplaces;

						break;
					case 2:
						TL.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase)
						  * ((Decimalplaces - (Item.CashDiscountPurchase + Item.SchemePurchase)) / Decimalplaces)
						  * (Quan + TaxAP1 / Decimalplaces) * TL.TaxRate / Decimalplaces;
						break;
					case 3:
						TL.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase)
						  * ((Decimalplaces - (Item.CashDiscountPurchase + Item.SchemePurchase)) / Decimalplaces)
						  * (Quan + (TaxAP1 + TaxAP2) / Decimalplaces) * TL.TaxRate / Decimalplaces;
						break;
					case 4:
						TL.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase)
						 * ((Decimalplaces - (Item.CashDiscountPurchase + Item.SchemePurchase)) / Decimalplaces)
						 * (Quan + (TaxAP1 + TaxAP2 + TaxAP3) / Decimalplaces) * TL.TaxRate / Decimalplaces;

						break;
				}

			}
			// Rows map to slots by position: row 0 to slot 11, row 3 to slot 14. Convert.ToDecimal
			// turns a null amount into 0.
			Item.TaxAmount11 = Math.Round(Convert.ToDecimal(TaxList[0].TaxAmount), 2);
			Item.TaxAmount12 = Math.Round(Convert.ToDecimal(TaxList[1].TaxAmount), 2);
			Item.TaxAmount13 = Math.Round(Convert.ToDecimal(TaxList[2].TaxAmount), 2);
			Item.TaxAmount14 = Math.Round(Convert.ToDecimal(TaxList[3].TaxAmount), 2);
			return Item;
		}

		// This Function to return Empty Tax Values zero
		public glitem ReturnCPValue(glitem csItem)
		{
			// Defaults nulls to 0 so the lifted nullable arithmetic in GetItemCP cannot produce
			// null, and turns a "NaN" tax name into an empty string. A null Order becomes 0, which
			// matches no switch case, so that slot adds no tax. The same instance is mutated and
			// returned.
			csItem.CPBeforeTax = csItem.CPBeforeTax ?? 0;
			csItem.CPAfterTax = csItem.CPAfterTax ?? 0;
			csItem.AmountDiscountPurchase = csItem.AmountDiscountPurchase ?? 0;
			csItem.SchemePurchase = csItem.SchemePurchase ?? 0;
			csItem.CashDiscountPurchase = csItem.CashDiscountPurchase ?? 0;
			if (csItem.Fk_ItemTax_Name11 == "NaN") csItem.Fk_ItemTax_Name11 = "";
			if (csItem.Fk_ItemTax_Name12 == "NaN") csItem.Fk_ItemTax_Name12 = "";
			if (csItem.Fk_ItemTax_Name13 == "NaN") csItem.Fk_ItemTax_Name13 = "";
			if (csItem.Fk_ItemTax_Name14 == "NaN") csItem.Fk_ItemTax_Name14 = "";
			if (csItem.Fk_ItemTax_Name21 == "NaN") csItem.Fk_ItemTax_Name21 = "";
			if (csItem.Fk_ItemTax_Name22 == "NaN") csItem.Fk_ItemTax_Name22 = "";
			if (csItem.Fk_ItemTax_Name23 == "NaN") csItem.Fk_ItemTax_Name23 = "";
			if (csItem.Fk_ItemTax_Name24 == "NaN") csItem.Fk_ItemTax_Name24 = "";
			csItem.TaxRate11 = csItem.TaxRate11 ?? 0;
			csItem.TaxRate12 = csItem.TaxRate12 ?? 0;
			csItem.TaxRate13 = csItem.TaxRate13 ?? 0;
			csItem.TaxRate14 = csItem.TaxRate14 ?? 0;
			csItem.TaxOrder11 = csItem.TaxOrder11 ?? 0;
			csItem.TaxOrder12 = csItem.TaxOrder12 ?? 0;
			csItem.TaxOrder13 = csItem.TaxOrder13 ?? 0;
			csItem.TaxOrder14 = csItem.TaxOrder14 ?? 0;
			return csItem;
		}

		public glitem ReturnSPValue(glitem csItem)
		{
			// Selling-side counterpart of ReturnCPValue. It leaves the tax names untouched, and
			// GetItemSP defaults ItemDiscountAmt and ItemDiscountPer itself.
			csItem.SRPBeforeTax = csItem.SRPBeforeTax ?? 0;
			csItem.SRPAfterTax = csItem.SRPAfterTax ?? 0;
			csItem.SellingTradeDiscount = csItem.SellingTradeDiscount ?? 0;
			csItem.SPCashDisc = csItem.SPCashDisc ?? 0;
			csItem.SellingAmountDiscount = csItem.SellingAmountDiscount ?? 0;
			csItem.TaxRate21 = csItem.TaxRate21 ?? 0;
			csItem.TaxRate22 = csItem.TaxRate22 ?? 0;
			csItem.TaxRate23 = csItem.TaxRate23 ?? 0;
			csItem.TaxRate24 = csItem.TaxRate24 ?? 0;
			csItem.TaxOrder21 = csItem.TaxOrder21 ?? 0;
			csItem.TaxOrder22 = csItem.TaxOrder22 ?? 0;
			csItem.TaxOrder23 = csItem.TaxOrder23 ?? 0;
			csItem.TaxOrder24 = csItem.TaxOrder24 ?? 0;
			return csItem;
		}


		/// <summary>
		/// Mirrors GetItemCP with the selling fields. The item discount percentage and amount enter
		/// only the after-to-before branch and the per-slot tax amounts, not the before-to-after
		/// branch. A non-null ItemDiscountAmt is also copied to SRPItemDiscountAmt; a null one
		/// becomes 0 and leaves SRPItemDiscountAmt unchanged.
		/// </summary>
		public glitem GetItemSP(glitem Item)
		{

			int Decimalplaces = 100;
			int Quan = 1;
			Item = ReturnSPValue(Item);
			if (Item.ItemDiscountAmt == null)
			{
				Item.ItemDiscountAmt = 0;
			}
			else
			{
				Item.SRPItemDiscountAmt = Item.ItemDiscountAmt;
			}

			if (Item.ItemDiscountPer == null)
			{
				Item.ItemDiscountPer = 0;
			}

			List<TaxList> TaxList = new();
			TaxList t;
			t = new TaxList();
			t.Name = "T1";
			t.Order = Item.TaxOrder21;
			t.TaxRate = Item.TaxRate21;
			TaxList.Add(t);
			t = new TaxList();
			t.Name = "T2";
			t.Order = Item.TaxOrder22;
			t.TaxRate = Item.TaxRate22;
			TaxList.Add(t);

			t = new TaxList();
			t.Name = "T3";
			t.Order = Item.TaxOrder23;
			t.TaxRate = Item.TaxRate23;
			TaxList.Add(t);

			t = new TaxList();
			t.Name = "T4";
			t.Order = Item.TaxOrder24;
			t.TaxRate = Item.TaxRate24;
			TaxList.Add(t);

			decimal? TaxAP1 = 0;
			decimal? TaxAP2 = 0;
			decimal? TaxAP3 = 0;
			decimal? TaxAP4 = 0;
			foreach (var TL in TaxList)
			{
				switch (TL.Order)
				{
					case 1:
						TaxAP1 = TaxAP1 + TL.TaxRate;
						break;
					case 2:
						TaxAP2 = TaxAP2 + TL.TaxRate;
						break;
					case 3:
						TaxAP3 = TaxAP3 + TL.TaxRate;
						break;
					case 4:
						TaxAP4 = TaxAP4 + TL.TaxRate;
						break;
				}
			}


			// For example, SRPBeforeTax 100 with no discounts and one 18% tax at order 1 gives
			// 118.00.
			if (Item.CalSPBeforeTax == true)
			{
				Item.SRPAfterTax = (Item.SRPBeforeTax - Item.SellingAmountDiscount)
						 * ((Decimalplaces - (Item.SPCashDisc + Item.SellingTradeDiscount)) / Decimalplaces);

				Item.SRPAfterTax = Item.SRPAfterTax * ((Decimalplaces + TaxAP1) / Decimalplaces);
				Item.SRPAfterTax = Item.SRPAfterTax * ((Decimalplaces + TaxAP2) / Decimalplaces);
				Item.SRPAfterTax = Item.SRPAfterTax * ((Decimalplaces + TaxAP3) / Decimalplaces);
				Item.SRPAfterTax = Item.SRPAfterTax * ((Decimalplaces + TaxAP4) / Decimalplaces);
				Item.SRPAfterTax = Math.Round(Convert.ToDecimal(Item.SRPAfterTax), 2);
			}
			else
			{
				// For example, SRPAfterTax 118 with no discounts and 18% at order 1 gives 118 /
				// 1.18 = 100, plus both amount discounts (0 here). SPCal does not copy
				// ItemDiscountAmt or ItemDiscountPer into its copy, so on that path both count as
				// 0.
				Item.SRPBeforeTax = Item.SRPAfterTax
							 / (((Decimalplaces - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / Decimalplaces)
								* ((Decimalplaces + TaxAP1) / Decimalplaces)
								* ((Decimalplaces + TaxAP2) / Decimalplaces)
								* ((Decimalplaces + TaxAP3) / Decimalplaces)
								* ((Decimalplaces + TaxAP4) / Decimalplaces))
							 + Item.SellingAmountDiscount
							 + Item.ItemDiscountAmt;
				Item.SRPBeforeTax = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax), 2);
			}

			// Uses the rounded before-tax selling price, as the cost-price side does.
			Item.SellingTradeDiscountAmt = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax * Item.SellingTradeDiscount / Decimalplaces), 2);
			Item.SPCashDiscAmt = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax * Item.SPCashDisc / Decimalplaces), 2);


			foreach (var TL in TaxList)
			{

				switch (TL.Order)
				{
					case 1:
						TL.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
						* ((Decimalplaces - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / Decimalplaces)
						* TL.TaxRate / Decimalplaces;

						break;
					case 2:
						TL.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
						* ((Decimalplaces - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / Decimalplaces)
						* (Quan + TaxAP1 / Decimalplaces) * TL.TaxRate / Decimalplaces;

						break;
					case 3:
						TL.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
						* ((Decimalplaces - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / Decimalplaces)
						* (Quan + (TaxAP1 + TaxAP2) / Decimalplaces) * TL.TaxRate / Decimalplaces;

						break;
					case 4:
						TL.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
						* ((Decimalplaces - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / Decimalplaces)
						* (Quan + (TaxAP1 + TaxAP2 + TaxAP3) / Decimalplaces) * TL.TaxRate / Decimalplaces;

						break;
				}

			}
			Item.TaxAmount21 = Math.Round(Convert.ToDecimal(TaxList[0].TaxAmount), 2);
			Item.TaxAmount22 = Math.Round(Convert.ToDecimal(TaxList[1].TaxAmount), 2);
			Item.TaxAmount23 = Math.Round(Convert.ToDecimal(TaxList[2].TaxAmount), 2);
			Item.TaxAmount24 = Math.Round(Convert.ToDecimal(TaxList[3].TaxAmount), 2);
			return Item;
		}


		/// <summary>
		/// Only purchase-side fields are copied into a fresh glitem, so the defaulting and
		/// tax-amount writes in GetItemCP stay off ItemModel. Only the two prices come back.
		/// Task.Yield first lets the calling handler finish and the UI render before the work runs.
		/// </summary>
		private async Task CPCal()
		{
			await Task.Yield();

			var csItem = new glitem
			{
				CPBeforeTax = ItemModel.CPBeforeTax,
				CPAfterTax = ItemModel.CPAfterTax,
				SchemePurchase = ItemModel.SchemePurchase,
				AmountDiscountPurchase = ItemModel.AmountDiscountPurchase,
				CashDiscountPurchase = ItemModel.CashDiscountPurchase,
				CalCPBeforetax = ItemModel.CalCPBeforetax,
				TaxRate11 = ItemModel.TaxRate11,
				TaxRate12 = ItemModel.TaxRate12,
				TaxRate13 = ItemModel.TaxRate13,
				TaxRate14 = ItemModel.TaxRate14,
				TaxOrder11 = ItemModel.TaxOrder11,
				TaxOrder12 = ItemModel.TaxOrder12,
				TaxOrder13 = ItemModel.TaxOrder13,
				TaxOrder14 = ItemModel.TaxOrder14,
				Fk_ItemTax_Name11 = ItemModel.Fk_ItemTax_Name11,
				Fk_ItemTax_Name12 = ItemModel.Fk_ItemTax_Name12,
				Fk_ItemTax_Name13 = ItemModel.Fk_ItemTax_Name13,
				Fk_ItemTax_Name14 = ItemModel.Fk_ItemTax_Name14
			};

			_cpResult = GetItemCP(csItem);

			// These two writes are the only changes this method makes to ItemModel; the amounts
			// are available solely through _cpResult and the callback.
			ItemModel.CPBeforeTax = _cpResult.CPBeforeTax;
			ItemModel.CPAfterTax = _cpResult.CPAfterTax;

			await OnCPCalculated.InvokeAsync(_cpResult);
		}

		private async Task SPCal()
		{
			await Task.Yield();

			// Skips the calculation when the price being entered is zero or negative. A null price
			// fails the lifted comparison, so it passes this check and is treated as 0.
			if (ItemModel.CalSPBeforeTax == true &&
				ItemModel.SRPBeforeTax <= 0)
				return;

			if (ItemModel.CalSPBeforeTax != true &&
				ItemModel.SRPAfterTax <= 0)
				return;

			var csItem = new glitem
			{
				CalSPBeforeTax = ItemModel.CalSPBeforeTax,
				Fk_ItemTax_Name21 = ItemModel.Fk_ItemTax_Name21,
				Fk_ItemTax_Name22 = ItemModel.Fk_ItemTax_Name22,
				Fk_ItemTax_Name23 = ItemModel.Fk_ItemTax_Name23,
				Fk_ItemTax_Name24 = ItemModel.Fk_ItemTax_Name24,
				TaxOrder21 = ItemModel.TaxOrder21,
				TaxOrder22 = ItemModel.TaxOrder22,
				TaxOrder23 = ItemModel.TaxOrder23,
				TaxOrder24 = ItemModel.TaxOrder24,
				TaxRate21 = ItemModel.TaxRate21,
				TaxRate22 = ItemModel.TaxRate22,
				TaxRate23 = ItemModel.TaxRate23,
				TaxRate24 = ItemModel.TaxRate24,
				SRPBeforeTax = ItemModel.SRPBeforeTax,
				SRPAfterTax = ItemModel.SRPAfterTax,
				SellingTradeDiscount = ItemModel.SellingTradeDiscount,
				SPCashDisc = ItemModel.SPCashDisc,
				SellingAmountDiscount = ItemModel.SellingAmountDiscount
			};

			// Unlike CPCal, no event is raised; only the two selling prices are written back.
			_spResult = GetItemSP(csItem);

			ItemModel.SRPBeforeTax = _spResult.SRPBeforeTax;
			ItemModel.SRPAfterTax = _spResult.SRPAfterTax;
		}


		/// <summary>
		/// Clears the purchase side: tax names and orders become null, and rates and amounts become
		/// 0.
		/// </summary>
		private void ResetCostPriceValues()
		{
			ItemModel.CPBeforeTax = 0;
			ItemModel.CPAfterTax = 0;
			ItemModel.SchemePurchase = 0;
			ItemModel.CashDiscountPurchase = 0;
			ItemModel.AmountDiscountPurchase = 0;
			ItemModel.Fk_ItemTax_Name11 = null;
			ItemModel.Fk_ItemTax_Name12 = null;
			ItemModel.Fk_ItemTax_Name13 = null;
			ItemModel.Fk_ItemTax_Name14 = null;
			ItemModel.TaxOrder11 = null;
			ItemModel.TaxOrder12 = null;
			ItemModel.TaxOrder13 = null;
			ItemModel.TaxOrder14 = null;
			ItemModel.TaxRate11 = 0;
			ItemModel.TaxRate12 = 0;
			ItemModel.TaxRate13 = 0;
			ItemModel.TaxRate14 = 0;
		}

		/// <summary>
		/// When check is true, hides the cost section, shows selling tax, and sets
		/// SamePurchaseSaleTax to false before removing slots 2–4. That order means RemoveTax
		/// clears only the purchase slots and leaves the selling slots. Slot 1 loses its name but
		/// keeps its rate and order. Each RemoveTax starts its own CPCal. StateHasChanged runs even
		/// when check is false.
		/// </summary>
		private void RemoveCostDiv(bool check)
		{
			if (check)
			{
				CostPriceDivVisible = false;
				ShowCPDivVisible = true;
				ItemPricingDetailVisible = false;
				SalesTaxVisible = true;
				SamePurchaseSaleTaxDivVisible = false;
				ItemModel.SamePurchaseSaleTax = false;
				ItemModel.CPBeforeTax = 0;
				ItemModel.CPAfterTax = 0;

				   RemoveTax("PTax2", "STax2");
				RemoveTax("PTax3", "STax3");
				RemoveTax("PTax4", "STax4");
				ItemModel.Fk_ItemTax_Name11 = null;
				ItemModel.SchemePurchase = 0;
				ItemModel.CashDiscountPurchase = 0;
				ItemModel.AmountDiscountPurchase = 0;
			}

			StateHasChanged();

		}

		/// <summary>
		/// When check is true, sets SamePurchaseSaleTax to true before removing slots 2–4, so
		/// RemoveTax clears the selling slots 2–4 as well. SalesTaxVisible ends up false because
		/// same-tax was just turned on.
		/// </summary>
		private void ShowCostDiv(bool check)
		{
			if (check)
			{
				CostPriceDivVisible = true;
				ShowCPDivVisible = false;
				ItemPricingDetailVisible = true;
				ItemModel.ShowCostPrice = false;
				ItemModel.SamePurchaseSaleTax = true;
				SamePurchaseSaleTaxDivVisible = true;
				ItemModel.HideCostPrice = false;
				ItemModel.CPBeforeTax = 0;
				ItemModel.CPAfterTax = 0;
				RemoveTax("PTax2", "STax2");
				RemoveTax("PTax3", "STax3");
				RemoveTax("PTax4", "STax4");
				ItemModel.Fk_ItemTax_Name11 = null;
				ItemModel.SchemePurchase = 0;
				ItemModel.CashDiscountPurchase = 0;
				ItemModel.AmountDiscountPurchase = 0;
				SalesTaxVisible = !(ItemModel.SamePurchaseSaleTax ?? false);
			}
			StateHasChanged();

		}

		private void AddTax(string group)
		{
			// "PTax" selects the purchase array and any other group selects the sale array. The
			// field's own array is modified in place. For example, [true,false,false,false]
			// becomes [true,true,false,false]; a full array stays unchanged.
			var visibility =
				group == "PTax"
					? PurchaseTaxVisibility
					: SaleTaxVisibility;

			for (int i = 0; i < visibility.Length; i++)
			{
				if (!visibility[i])
				{
					visibility[i] = true;
					break;
				}
			}
		}

		/// <summary>
		/// Takes the slot number from the digits in id, so "PTax3" gives 3. An id with no digits
		/// makes int.Parse throw on the empty string. The matching selling slot's values are
		/// cleared only when same-tax is on, and a CPCal is started without being awaited.
		/// </summary>
		private void RemoveTax(string id, string sTax)
		{
			// Extract number suffix (1-4)
			int taxNo =
				int.Parse(new string(id.Where(char.IsDigit).ToArray()));

			// Hide UI block
			SetTaxVisibility(id, false);

			// Clear backing model fields
			SetPurchaseTaxValues(taxNo, null, null, 0);

			if (ItemModel.SamePurchaseSaleTax == true)
				SetSaleTaxValues(taxNo, null, null, 0);

			// Recalculate cost price
			CPCal();
		}

		/// <summary>
		/// The digits must give 1–4, or the array index throws. An id with any other prefix changes
		/// nothing.
		/// </summary>
		private void SetTaxVisibility(string id, bool visible)
		{
			int taxNo =
				int.Parse(new string(id.Where(char.IsDigit).ToArray()));

			if (id.StartsWith("PTax"))
			{
				PurchaseTaxVisibility[taxNo - 1] = visible;
			}
			else if (id.StartsWith("STax"))
			{
				SaleTaxVisibility[taxNo - 1] = visible;
			}
		}

		private void SetPurchaseTaxValues(
	int taxNo,
	string? taxValue,
	int? order,
	decimal rate)
		{
			// A slot number outside 1–4 changes nothing.
			switch (taxNo)
			{
				case 1:
					ItemModel.Fk_ItemTax_Name11 = taxValue;
					ItemModel.TaxOrder11 = order;
					ItemModel.TaxRate11 = rate;
					break;
				case 2:
					ItemModel.Fk_ItemTax_Name12 = taxValue;
					ItemModel.TaxOrder12 = order;
					ItemModel.TaxRate12 = rate;
					break;
				case 3:
					ItemModel.Fk_ItemTax_Name13 = taxValue;
					ItemModel.TaxOrder13 = order;
					ItemModel.TaxRate13 = rate;
					break;
				case 4:
					ItemModel.Fk_ItemTax_Name14 = taxValue;
					ItemModel.TaxOrder14 = order;
					ItemModel.TaxRate14 = rate;
					break;
			}
		}


		private void SetSaleTaxValues(
		int taxNo,
		string? taxValue,
		int? order,
		decimal rate)
		{
			// Selling counterpart of SetPurchaseTaxValues; a slot number outside 1–4 changes
			// nothing.
			switch (taxNo)
			{
				case 1:
					ItemModel.Fk_ItemTax_Name21 = taxValue;
					ItemModel.TaxOrder21 = order;
					ItemModel.TaxRate21 = rate;
					break;
				case 2:
					ItemModel.Fk_ItemTax_Name22 = taxValue;
					ItemModel.TaxOrder22 = order;
					ItemModel.TaxRate22 = rate;
					break;
				case 3:
					ItemModel.Fk_ItemTax_Name23 = taxValue;
					ItemModel.TaxOrder23 = order;
					ItemModel.TaxRate23 = rate;
					break;
				case 4:
					ItemModel.Fk_ItemTax_Name24 = taxValue;
					ItemModel.TaxOrder24 = order;
					ItemModel.TaxRate24 = rate;
					break;
			}
		}

		private void OnSamePurchaseSaleTaxChanged()
		{
			// A null flag counts as false, so selling taxes are shown. Only visibility changes; no
			// selling values are copied or cleared here.
			HideShowSTax(
			!(ItemModel.SamePurchaseSaleTax ?? false)
			);
		}

		private void HideShowSTax(bool action)
		{
			SalesTaxVisible = action;
		}

		private async Task PTaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)

		{
			// The raw dropdown value, not its display text, becomes the tax name.
			string selectedValue = Dropdown.Value?.ToString();
			switch (TaxRateID)
			{
				case 1:
					ItemModel.Fk_ItemTax_Name11 = selectedValue;
					break;
				case 2:
					ItemModel.Fk_ItemTax_Name12 = selectedValue;
					break;
				case 3:
					ItemModel.Fk_ItemTax_Name13 = selectedValue;
					break;
				case 4:
					ItemModel.Fk_ItemTax_Name14 = selectedValue;
					break;
			}


			// When same-tax is on, this first call copies the slot's previous purchase order to
			// the selling slot. The second call further down runs after PTaxOrder and copies the
			// order it set.
			UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate1{TaxRateID}", STaxID);
			// Every selection resets this slot's order to 1, replacing any order chosen earlier
			// through PTxOrChange.
			PTaxOrder($"PTax{TaxRateID}Or");

			// The second debounced call starts only after this one has finished, so the two do not
			// cancel each other. A later event arriving within 120 ms does cancel whichever delay
			// is pending.
			await DebouncedCalc(async () =>
			{
				await CPCal();
			});

			if (ItemModel.SamePurchaseSaleTax == true)
			{
				UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate2{TaxRateID}", STaxID);
			
				await DebouncedCalc(async () =>
				{
					await SPCal();
				});
			}
		}

		/// <summary>
		/// Only the "PTax1Or" to "PTax4Or" ids match; any other id changes nothing.
		/// </summary>
		private void PTaxOrder(string id)
		{
			switch (id)
			{
				case "PTax1Or":
					ItemModel.TaxOrder11 = 1;
					break;
				case "PTax2Or":
					ItemModel.TaxOrder12 = 1;
					break;
				case "PTax3Or":
					ItemModel.TaxOrder13 = 1;
					break;
				case "PTax4Or":
					ItemModel.TaxOrder14 = 1;
					break;
			}

		}

		private async Task STaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
		{
			{
				Console.WriteLine("Hello" + TaxRateID);
			}

			UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate1{TaxRateID}", STaxID);
			PTaxOrder($"STax{TaxRateID}Or");

			// Uses the same shared debounce, so a quick later tax change cancels this pending
			// recalculation.
			await DebouncedCalc(async () =>
			{
				await SPCal();
			});
		}

		private async Task PTxOrChange(ChangeEventArgs DD, string ID)
		{
			// An empty or non-numeric value makes int.Parse throw, and a null value throws as
			// well. Slot 1 has no case here; its order is set only by PTaxOrder.
			string selectedValue = DD.Value?.ToString();

			switch (ID)
			{
				case "Tax2Or":
					ItemModel.TaxOrder12 = int.Parse(selectedValue);
					break;

				case "Tax3Or":
					ItemModel.TaxOrder13 = int.Parse(selectedValue);
					break;

				case "Tax4Or":
					ItemModel.TaxOrder14 = int.Parse(selectedValue);
					break;
			}

			if (ItemModel.SamePurchaseSaleTax == true)
				switch (ID)
				{
					case "Tax2Or":
						ItemModel.TaxOrder22 = int.Parse(selectedValue);
						break;
					case "Tax3Or":
						ItemModel.TaxOrder23 = int.Parse(selectedValue);
						break;
					case "Tax4Or":
						ItemModel.TaxOrder24 = int.Parse(selectedValue);
						break;
				}


			// A single debounced run recalculates selling first, then cost.
			await DebouncedCalc(async () =>
			{
				await SPCal();

				await CPCal();
			});
		}



		/// <summary>
		/// Handles both the purchase ids "TaxRate1n" and the selling ids "TaxRate2n"; unknown ids
		/// are ignored. PTaxChange reaches the selling cases through UpdateTaxRate.
		/// </summary>
		private void SetPurchaseTaxRate(string taxRateId, decimal rate)
		{
			switch (taxRateId)
			{
				case "TaxRate11": ItemModel.TaxRate11 = rate; break;
				case "TaxRate12": ItemModel.TaxRate12 = rate; break;
				case "TaxRate13": ItemModel.TaxRate13 = rate; break;
				case "TaxRate14": ItemModel.TaxRate14 = rate; break;

				case "TaxRate21": ItemModel.TaxRate21 = rate; break;
				case "TaxRate22": ItemModel.TaxRate22 = rate; break;
				case "TaxRate23": ItemModel.TaxRate23 = rate; break;
				case "TaxRate24": ItemModel.TaxRate24 = rate; break;
			}
		}


		/// <summary>
		/// Returns null for a slot outside 1–4.
		/// </summary>
		private int? GetPurchaseTaxOrder(int taxNo)
		{
			return taxNo switch
			{
				1 => ItemModel.TaxOrder11,
				2 => ItemModel.TaxOrder12,
				3 => ItemModel.TaxOrder13,
				4 => ItemModel.TaxOrder14,
				_ => null
			};
		}

		private void SetSalesTaxOrder(int taxNo, int? value)
		{
			switch (taxNo)
			{
				case 1: ItemModel.TaxOrder21 = value; break;
				case 2: ItemModel.TaxOrder22 = value; break;
				case 3: ItemModel.TaxOrder23 = value; break;
				case 4: ItemModel.TaxOrder24 = value; break;
			}
		}
		/// <summary>
		/// Keyed by "STax{n}In" ids rather than slot numbers; any other id is ignored.
		/// </summary>
		private void SetSalesTaxValue(string staxId, string? value)
		{
			switch (staxId)
			{
				case "STax1In":
					ItemModel.Fk_ItemTax_Name21 = value;
					break;

				case "STax2In":
					ItemModel.Fk_ItemTax_Name22 = value;
					break;

				case "STax3In":
					ItemModel.Fk_ItemTax_Name23 = value;
					break;

				case "STax4In":
					ItemModel.Fk_ItemTax_Name24 = value;
					break;
			}
		}
		/// <summary>
		/// Turns the selected dropdown value into a rate by finding the "TaxRate" option with that
		/// Value and parsing its Text. For example, Value "A" with Text "18.00" gives 18.00. A
		/// missing list, no match, or non-numeric text gives 0. With same-tax on, a positive rate
		/// copies the value and the purchase order to the selling slot, while 0 clears them.
		/// </summary>
		private void UpdateTaxRate(
	ChangeEventArgs Dropdown,
	int TaxNo,
	string TaxRateID,
	string STaxID)
		{
			string selectedValue = Dropdown.Value?.ToString();

			decimal taxRate = 0;
			string? taxText = null;

			// ✅ Read TaxRate dropdown safely
			if (_dropdowns.TryGetValue("TaxRate", out var taxRateList))
			{
				taxText = taxRateList
					.FirstOrDefault(x => x.Value == selectedValue)?
					.Text;
			}

			// TryParse uses the current culture, and a null text leaves taxRate at 0.
			decimal.TryParse(taxText, out taxRate);

			// ✅ Always update PURCHASE fields
			SetPurchaseTaxRate(TaxRateID, taxRate);

			// ✅ Update SALES fields only if Same Tax
			if (ItemModel.SamePurchaseSaleTax == true)
			{
				if (taxRate > 0)
				{
					SetSalesTaxValue(STaxID, selectedValue);
					int? purchaseOrder = GetPurchaseTaxOrder(TaxNo);
					SetSalesTaxOrder(TaxNo, purchaseOrder);
				}
				else
				{
					SetSalesTaxValue(STaxID, null);
					SetSalesTaxOrder(TaxNo, null);
				}
			}
		}

		private decimal GetTaxRateFromDropdown(string value)
		{
			// The indexer throws KeyNotFoundException if the "TaxRate" list has not been loaded,
			// unlike the TryGetValue lookup in UpdateTaxRate.
			var item = _dropdowns["TaxRate"]
				.FirstOrDefault(x => x.Value == value);

			return decimal.TryParse(item?.Text, out var r) ? r : 0;
		}



		/// <summary>
		/// isPurchase selects slots 11–14 or 21–24; a slot number outside 1–4 changes nothing.
		/// </summary>
		private void SetTaxRate(int taxNo, bool isPurchase, decimal rate)
		{
			if (isPurchase)
			{
				switch (taxNo)
				{
					case 1: ItemModel.TaxRate11 = rate; break;
					case 2: ItemModel.TaxRate12 = rate; break;
					case 3: ItemModel.TaxRate13 = rate; break;
					case 4: ItemModel.TaxRate14 = rate; break;
				}
			}
			else
			{
				switch (taxNo)
				{
					case 1: ItemModel.TaxRate21 = rate; break;
					case 2: ItemModel.TaxRate22 = rate; break;
					case 3: ItemModel.TaxRate23 = rate; break;
					case 4: ItemModel.TaxRate24 = rate; break;
				}
			}
		}

		private void CopyPurchaseToSellingTax(int taxNo)
		{
			// Copies the name, order and rate of purchase slot n to selling slot n; the purchase
			// slot is left unchanged.
			switch (taxNo)
			{
				case 1:
					ItemModel.Fk_ItemTax_Name21 = ItemModel.Fk_ItemTax_Name11;
					ItemModel.TaxOrder21 = ItemModel.TaxOrder11;
					ItemModel.TaxRate21 = ItemModel.TaxRate11;
					break;

				case 2:
					ItemModel.Fk_ItemTax_Name22 = ItemModel.Fk_ItemTax_Name12;
					ItemModel.TaxOrder22 = ItemModel.TaxOrder12;
					ItemModel.TaxRate22 = ItemModel.TaxRate12;
					break;

				case 3:
					ItemModel.Fk_ItemTax_Name23 = ItemModel.Fk_ItemTax_Name13;
					ItemModel.TaxOrder23 = ItemModel.TaxOrder13;
					ItemModel.TaxRate23 = ItemModel.TaxRate13;
					break;

				case 4:
					ItemModel.Fk_ItemTax_Name24 = ItemModel.Fk_ItemTax_Name14;
					ItemModel.TaxOrder24 = ItemModel.TaxOrder14;
					ItemModel.TaxRate24 = ItemModel.TaxRate14;
					break;
			}
		}

		private void ClearLinkedSellingTax(int taxNo)
		{
			// Only clear linked selling taxes if Same Tax is enabled
			if (ItemModel.SamePurchaseSaleTax != true)
				return;

			// Uses the same cleared state as ResetCostPriceValues: name and order null, rate 0.
			switch (taxNo)
			{
				case 1:
					ItemModel.Fk_ItemTax_Name21 = null;
					ItemModel.TaxOrder21 = null;
					ItemModel.TaxRate21 = 0;
					break;

				case 2:
					ItemModel.Fk_ItemTax_Name22 = null;
					ItemModel.TaxOrder22 = null;
					ItemModel.TaxRate22 = 0;
					break;

				case 3:
					ItemModel.Fk_ItemTax_Name23 = null;
					ItemModel.TaxOrder23 = null;
					ItemModel.TaxRate23 = 0;
					break;

				case 4:
					ItemModel.Fk_ItemTax_Name24 = null;
					ItemModel.TaxOrder24 = null;
					ItemModel.TaxRate24 = 0;
					break;
			}
		}


		/// <summary>
		/// One source is shared by every DebouncedCalc caller, so a purchase change can cancel a
		/// pending selling calculation and the reverse.
		/// </summary>
		CancellationTokenSource? _calcCts;

		/// <summary>
		/// Each call cancels the previous wait and starts a new 120 ms delay, so only the last call
		/// in a burst runs. For example, calls at 0 ms and 50 ms run only the second, at about 170
		/// ms. The token reaches only the delay; once calc has started it is not cancelled, and a
		/// TaskCanceledException thrown from calc is also swallowed.
		/// </summary>
		private async Task DebouncedCalc(Func<Task> calc)
		{
			_calcCts?.Cancel();
			_calcCts = new CancellationTokenSource();

			try
			{
				await Task.Delay(120, _calcCts.Token);
				await calc();
			}
			catch (TaskCanceledException)
			{
				// Ignore cancelled calcs
			}
		}

		private async Task Submit()
		{
			// Does nothing until the parent reports JS as ready.
			if (!IsJsReady)
				return;

			await OnSave.InvokeAsync(ItemModel);
		}


	}
}
