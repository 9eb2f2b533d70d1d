/*
 * Code-behind for a Blazor item form that loads its dropdown lists, works out purchase cost and
 * selling price from discounts and up to four ordered taxes per side, and keeps the form's tax
 * slots in step. Dropdown lists are fetched in OnAfterRenderAsync, once per company and group key,
 * by reading FormDropdownAttribute metadata on the item type. Tax and checkbox handlers write into
 * ItemModel and then queue CPCal or SPCal through DebouncedCalc. Those routines copy the relevant
 * fields into a fresh item, run GetItemCP or GetItemSP on that copy and write only the two price
 * fields back. When SamePurchaseSaleTax is true, purchase tax edits are mirrored into the selling
 * tax slots.
 */
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.Item
{
    public partial class CreateOrEditItem2
    {
        [Inject] private HttpClient Http { get; set; }
        [Inject] private FormDropdownService2 DropdownService { get; set; }
        /// <summary>
        /// Lists fetched by LoadDropdownsAsync, keyed by the item property name that carries the
        /// FormDropdownAttribute; UpdateTaxRate and GetTaxRateFromDropdown read the "TaxRate"
        /// entry.
        /// </summary>
        private readonly Dictionary<string, List<DropDownItem>> _dropdowns = new();

        [Parameter] public item ItemModel { get; set; } = new();
        [Parameter] public EventCallback<item> OnSave { get; set; }
        [Parameter] public EventCallback<item> OnCPCalculated { get; set; }
        [Parameter] public bool IsJsReady { get; set; }

        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;
        /// <summary>
        /// Instance last seen by OnParametersSetAsync; the comparison is by reference, so only a
        /// new object from the parent rebuilds the edit context.
        /// </summary>
        private item? _lastModel;

        /// <summary>
        /// Each visibility array has four slots, where index = tax number - 1; only the first
        /// purchase and first sale tax start shown. Null flags default to false so later checks
        /// never see null.
        /// </summary>
        protected override void OnInitialized()
        {
            PurchaseTaxVisibility = new bool[4] { true, false, false, false };
            SaleTaxVisibility = new bool[4] { true, false, false, false };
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
        /// A parent that mutates the same ItemModel keeps the existing EditContext and its
        /// messages. A different instance gets a fresh context and a message store bound to it.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_lastModel != ItemModel)
            {
                _lastModel = ItemModel;
                _editContext = new EditContext(ItemModel);
                _messageStore = new ValidationMessageStore(_editContext); // store is derived from _editContext
            }
        }

        /// <summary>
        /// Cache key for dropdown loading, such as "A|B" for CompId "A" and CompGroupId "B"; a
        /// change to either part triggers a reload.
        /// </summary>
        private string GetDropdownKey()
        {
            return ItemModel.CompId + "|" + ItemModel.CompGroupId;
        }


        /// <summary>
        /// Runs after every render. A focus request queued by a handler is sent through JS interop
        /// first and then cleared so it fires once. Dropdowns load only when the key has changed.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (_pendingFocusId != null)
            {
                await JS.InvokeVoidAsync("focusElement", _pendingFocusId);
                _pendingFocusId = null;
            }

            if (!CanLoadDropdowns())
                return;

            var currentKey = GetDropdownKey();

            // _lastDropdownKey starts null, so the first eligible render always loads. Updating it
            // before the await, and comparing it afterwards, keeps the StateHasChanged below from
            // starting another load on the render it causes.
            if (_lastDropdownKey != currentKey)
            {
                _lastDropdownKey = currentKey;

                await LoadDropdownsAsync();

                StateHasChanged();
            }
        }

        /// <summary>
        /// Loading waits for the host's JS-ready flag and for both company fields to be non-blank,
        /// since they form the cache key.
        /// </summary>
        private bool CanLoadDropdowns()
        {
            return IsJsReady &&
                   !string.IsNullOrWhiteSpace(ItemModel.CompId) &&
                   !string.IsNullOrWhiteSpace(ItemModel.CompGroupId);
        }


        /// <summary>
        /// Scans public properties of item that carry FormDropdownAttribute. For each one it
        /// collects the current values of the properties named in DependsOn and asks
        /// DropdownService for the list. The lists are fetched one after another, not in parallel.
        /// </summary>
        private async Task LoadDropdownsAsync()
        {
            var props = typeof(item)
                    .GetProperties()
                    .Where(p => p.GetCustomAttribute<FormDropdownAttribute>() != null);

            foreach (var prop in props)
            {
                var attr = prop.GetCustomAttribute<FormDropdownAttribute>()!;
                var dependsValues = new Dictionary<string, string>();
                bool isMissingDependency = false;

                foreach (var d in attr.DependsOn)
                {
                    // A DependsOn name that matches no property yields null here, so it is treated
                    // the same as an empty value.
                    string? value = typeof(item)
                        .GetProperty(d)?
                        .GetValue(ItemModel)?.ToString();

                    // One empty dependency is enough to skip the fetch, and the remaining
                    // dependencies are not read.
                    if (string.IsNullOrEmpty(value))
                    {
                        isMissingDependency = true;
                        break;
                    }

                    dependsValues[d] = value;
                }

                if (isMissingDependency)
                {
                    // An empty list is stored rather than leaving the key out, so a stale list
                    // from an earlier key is replaced.
                    _dropdowns[prop.Name] = new List<DropDownItem>();
                    continue;
                }

                _dropdowns[prop.Name] = await DropdownService.GetAsync(
                                            attr.ApiName,
                                            attr.ApiUrl,
                                            dependsValues);

            }

            // Incremented after every load, whether or not any list changed.
            _dropdownRenderKey++;
            await InvokeAsync(StateHasChanged);
        }


        private ValueTask FocusAsync(string id) => JS.InvokeVoidAsync("focusElement", id);
        int _dropdownRenderKey = 0;
        /// <summary>
        /// Element id to focus after the next render; OnAfterRenderAsync consumes it and resets it
        /// to null.
        /// </summary>
        string _pendingFocusId;

        private bool _dropdownsLoaded = false;
        /// <summary>
        /// Last CompId|CompGroupId pair for which dropdowns were loaded.
        /// </summary>
        string _lastDropdownKey;
        private bool CostPriceDivVisible = true;
        private bool ItemPricingDetailVisible = true;
        private bool SamePurchaseSaleTaxDivVisible = true;
        private bool ShowCPDivVisible = false;
        private bool SalesTaxVisible;
        /// <summary>
        /// Purchase tax slot visibility, indexed by tax number - 1. AddTax reveals slots and
        /// SetTaxVisibility hides them.
        /// </summary>
        private bool[] PurchaseTaxVisibility = new bool[4];
        private bool[] SaleTaxVisibility = new bool[4];

        /// <summary>
        /// Full results of the last cost and selling calculations. They include tax and discount
        /// amounts that are not copied back onto ItemModel.
        /// </summary>
        private item? _cpResult;
        private item? _spResult;

        #region Cost Price Calculation

        /// <summary>
        /// Whichever price is being entered becomes the source: the opposite field is zeroed and
        /// focus moves to the input field. CPCal is not awaited; its Task.Yield hands control back,
        /// so this handler returns before the recalculation finishes.
        /// </summary>
        private Task OnCPCheckboxChanged()
        {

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

        /// <summary>
        /// Only moves focus; unlike the cost checkbox it neither clears a field nor recalculates.
        /// </summary>
        private Task OnSPCheckboxChanged()
        {

            _pendingFocusId = ItemModel.CalSPBeforeTax == true ? "SRPBeforeTax" : "SRPAfterTax";
            return Task.CompletedTask;
        }

        /// <summary>
        /// Mutates and returns the instance passed in; CPCal passes a copy so ItemModel is
        /// untouched. Depending on CalCPBeforetax it derives the after-tax cost from the before-tax
        /// cost or the reverse. It then fills the scheme and cash discount amounts and one tax
        /// amount per slot, each rounded to 2 places.
        /// </summary>
        public item GetItemCP(item Item)
        {
            decimal _100 = 100;
            decimal _1 = 1;
            // Nulls become 0 first; otherwise a single null would turn the whole decimal?
            // expression null.
            Item = ReturnCPValue(Item);
            // Taxes list
            var taxes = new List<TaxList>
            {
                new TaxList { Name = "T1", Order = Item.TaxOrder11, TaxRate = Item.TaxRate11 },
                new TaxList { Name = "T2", Order = Item.TaxOrder12, TaxRate = Item.TaxRate12 },
                new TaxList { Name = "T3", Order = Item.TaxOrder13, TaxRate = Item.TaxRate13 },
                new TaxList { Name = "T4", Order = Item.TaxOrder14, TaxRate = Item.TaxRate14 },
            };

            // Combined rate per compounding stage. Taxes sharing an Order are added, so two
            // order-1 taxes of 5 and 3 give taxRate1 = 8. An Order of 0, which a null order
            // becomes, matches no case and leaves that tax out.
            decimal? taxRate1 = 0;
            decimal? taxRate2 = 0;
            decimal? taxRate3 = 0;
            decimal? taxRate4 = 0;

            foreach (var tax in taxes)
            {
                switch (tax.Order)
                {
                    case 1: taxRate1 = taxRate1! + tax.TaxRate!; break;
                    case 2: taxRate2 = taxRate2! + tax.TaxRate!; break;
                    case 3: taxRate3 = taxRate3! + tax.TaxRate!; break;
                    case 4: taxRate4 = taxRate4! + tax.TaxRate!; break;
                }
            }

            // `is true` treats a null flag as false, so null runs the reverse branch.
            if (Item.CalCPBeforetax is true)
            {
                // Amount discount is taken first, then the cash and scheme percentages together,
                // then each stage compounds. Example: before-tax 100, amount discount 10, cash 5,
                // scheme 5, order-1 rate 10, order-2 rate 5 gives 90 × 0.90 × 1.10 × 1.05 =
                // 93.555.
                Item.CPAfterTax = (Item.CPBeforeTax - Item.AmountDiscountPurchase) * ((_100 - (Item.CashDiscountPurchase + Item.SchemePurchase)) / _100)
                                  * ((_100 + taxRate1) / _100) * ((_100 + taxRate2) / _100)
                                  * ((_100 + taxRate3) / _100) * ((_100 + taxRate4) / _100);

                // Math.Round on decimal defaults to banker's rounding, so 93.555 becomes 93.56 and
                // 4.445 would become 4.44. A null result becomes 0 through Convert.ToDecimal.
                Item.CPAfterTax = Math.Round(Convert.ToDecimal(Item.CPAfterTax), 2);
            }
            else
            {
                // Inverse of the forward formula: divide by the discount and tax factors, then add
                // the amount discount back. With the same inputs, 93.555 / (0.90 × 1.10 × 1.05) =
                // 90, and 90 + 10 = 100. If cash plus scheme equals 100, the divisor is zero and
                // decimal division throws DivideByZeroException.
                Item.CPBeforeTax = Item.CPAfterTax / ((_100 - (Item.CashDiscountPurchase + Item.SchemePurchase)) / _100
                                   * ((_100 + taxRate1) / _100) * ((_100 + taxRate2) / _100)
                                   * ((_100 + taxRate3) / _100) * ((_100 + taxRate4) / _100)) + Item.AmountDiscountPurchase;
                Item.CPBeforeTax = Math.Round(Convert.ToDecimal(Item.CPBeforeTax), 2);
            }

            // Both percentage discount amounts use the gross before-tax cost, before the amount
            // discount is taken off. With 100 and 5 percent, each is 5.00.
            Item.SchemePurchaseAmt = Math.Round(Convert.ToDecimal(Item.CPBeforeTax * Item.SchemePurchase) / _100, 2);
            Item.CashDiscountPurchaseAmt = Math.Round(Convert.ToDecimal(Item.CPBeforeTax * Item.CashDiscountPurchase) / _100, 2);

            // Each tax is charged on the discounted base, grossed up by the rates of all lower
            // stages. A slot whose Order matches no case keeps a null TaxAmount, which the
            // rounding below turns into 0.
            foreach (var tl in taxes)
            {
                switch (tl.Order)
                {
                    case 1:
                        tl.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase) * ((_100 - (Item.CashDiscountPurchase + Item.SchemePurchase)) / _100)
                                       * tl.TaxRate / _100;
                        break;

                    case 2:
                        // Example with base 81 (90 × 0.90), order-1 rate 10 and this slot's rate
                        // 5: 81 × 1.10 × 0.05 = 4.455, which rounds to 4.46.
                        tl.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase) * ((_100 - (Item.CashDiscountPurchase + Item.SchemePurchase)) / _100)
                                       * (_1 + taxRate1 / _100) * tl.TaxRate / _100;
                        break;

                    case 3:
                        // Lower-stage rates are added together here, (r1 + r2) / 100, rather than
                        // multiplied as stage factors as in the after-tax formula.
                        tl.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase) * ((_100 - (Item.CashDiscountPurchase + Item.SchemePurchase)) / _100)
                                       * (_1 + (taxRate1 + taxRate2) / _100) * tl.TaxRate / _100;
                        break;

                    case 4:
                        tl.TaxAmount = (Item.CPBeforeTax - Item.AmountDiscountPurchase) * ((_100 - (Item.CashDiscountPurchase + Item.SchemePurchase)) / _100)
                                       * (_1 + (taxRate1 + taxRate2 + taxRate3) / _100) * tl.TaxRate / _100;
                        break;
                }
            }

            // Results map back by list position: index 0 to slot 11 through index 3 to slot 14,
            // whatever Order each slot has.
            Item.TaxAmount11 = Math.Round(Convert.ToDecimal(taxes[0].TaxAmount), 2);
            Item.TaxAmount12 = Math.Round(Convert.ToDecimal(taxes[1].TaxAmount), 2);
            Item.TaxAmount13 = Math.Round(Convert.ToDecimal(taxes[2].TaxAmount), 2);
            Item.TaxAmount14 = Math.Round(Convert.ToDecimal(taxes[3].TaxAmount), 2);

            return Item;
        }
        /// <summary>
        /// Replaces nulls in the cost inputs, tax rates and tax orders with 0, and replaces the
        /// literal string "NaN" in all eight tax name fields, both sides, with an empty string. It
        /// changes and returns the same instance.
        /// </summary>
        public item ReturnCPValue(item csItem)
        {
            csItem.CPBeforeTax = csItem.CPBeforeTax ?? 0;
            csItem.CPAfterTax = csItem.CPAfterTax ?? 0;
            csItem.AmountDiscountPurchase = csItem.AmountDiscountPurchase ?? 0;
            csItem.SchemePurchase = csItem.SchemePurchase ?? 0;
            csItem.CashDiscountPurchase = csItem.CashDiscountPurchase ?? 0;
            if (csItem.Fk_ItemTax_Name11 == "NaN")
            {
                csItem.Fk_ItemTax_Name11 = "";
            }
            if (csItem.Fk_ItemTax_Name12 == "NaN")
            {
                csItem.Fk_ItemTax_Name12 = "";
            }
            if (csItem.Fk_ItemTax_Name13 == "NaN")
            {
                csItem.Fk_ItemTax_Name13 = "";
            }
            if (csItem.Fk_ItemTax_Name14 == "NaN")
            {
                csItem.Fk_ItemTax_Name14 = "";
            }

            if (csItem.Fk_ItemTax_Name21 == "NaN")
            {
                csItem.Fk_ItemTax_Name21 = "";
            }
            if (csItem.Fk_ItemTax_Name22 == "NaN")
            {
                csItem.Fk_ItemTax_Name22 = "";
            }
            if (csItem.Fk_ItemTax_Name23 == "NaN")
            {
                csItem.Fk_ItemTax_Name23 = "";
            }
            if (csItem.Fk_ItemTax_Name24 == "NaN")
            {
                csItem.Fk_ItemTax_Name24 = "";
            }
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
        #endregion

        #region Selling Price Calculation

        /// <summary>
        /// Selling-side counterpart of ReturnCPValue. It defaults prices, discounts, rates and
        /// orders to 0 but leaves the tax name fields alone.
        /// </summary>
        public item ReturnSPValue(item csItem)
        {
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
        /// Mutates and returns the given item. It works out the selling price after tax from the
        /// price before tax or the reverse, then fills the trade and cash discount amounts and the
        /// four selling tax amounts. The staging rules are the same as GetItemCP, with item-level
        /// discounts added on top.
        /// </summary>
        public item GetItemSP(item Item)
        {
            decimal _100 = 100;
            decimal _1 = 1;

            Item = ReturnSPValue(Item);

            // SRPItemDiscountAmt is copied only when ItemDiscountAmt is already set. SPCal does
            // not copy either item discount field into its working item, so along that path both
            // are null here and become 0.
            if (Item.ItemDiscountAmt == null)
                Item.ItemDiscountAmt = 0;
            else
                Item.SRPItemDiscountAmt = Item.ItemDiscountAmt;

            if (Item.ItemDiscountPer == null)
                Item.ItemDiscountPer = 0;


            var taxes = new List<TaxList>
        {
            new TaxList { Name = "T1", Order = Item.TaxOrder21, TaxRate = Item.TaxRate21 },
            new TaxList { Name = "T2", Order = Item.TaxOrder22, TaxRate = Item.TaxRate22 },
            new TaxList { Name = "T3", Order = Item.TaxOrder23, TaxRate = Item.TaxRate23 },
            new TaxList { Name = "T4", Order = Item.TaxOrder24, TaxRate = Item.TaxRate24 }
        };

            decimal? taxRate1 = 0;
            decimal? taxRate2 = 0;
            decimal? taxRate3 = 0;
            decimal? taxRate4 = 0;

            // Adds rates per compounding stage as in GetItemCP; an Order of 0 matches no stage, so
            // that rate is ignored.
            foreach (var tax in taxes)
            {
                switch (tax.Order)
                {
                    case 1: taxRate1 += tax.TaxRate; break;
                    case 2: taxRate2 += tax.TaxRate; break;
                    case 3: taxRate3 += tax.TaxRate; break;
                    case 4: taxRate4 += tax.TaxRate; break;
                }
            }

            // This forward branch applies only SellingAmountDiscount and the cash and trade
            // percentages. ItemDiscountPer and ItemDiscountAmt take part only in the reverse
            // branch and in the tax amounts.
            if (Item.CalSPBeforeTax is true)
            {
                Item.SRPAfterTax = (Item.SRPBeforeTax - Item.SellingAmountDiscount) * ((_100 - (Item.SPCashDisc + Item.SellingTradeDiscount)) / _100)
                                   * ((_100 + taxRate1) / _100) * ((_100 + taxRate2) / _100) * ((_100 + taxRate3) / _100)
                                   * ((_100 + taxRate4) / _100);
                Item.SRPAfterTax = Math.Round(Convert.ToDecimal(Item.SRPAfterTax), 2);
            }
            else
            {
                // Divides out ItemDiscountPer along with the cash and trade percentages, then adds
                // back both amount discounts. Example: after-tax 110, no percentages, one order-1
                // tax of 10, amount discounts 5 and 0 gives 110 / 1.10 + 5 = 105. Percentages
                // summing to 100 make the divisor zero, and that throws.
                Item.SRPBeforeTax = Item.SRPAfterTax / ((_100 - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _100
                                   * ((_100 + taxRate1) / _100) * ((_100 + taxRate2) / _100) * ((_100 + taxRate3) / _100)
                                   * ((_100 + taxRate4) / _100)) + Item.SellingAmountDiscount + Item.ItemDiscountAmt;

                Item.SRPBeforeTax = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax), 2);
            }

            // Both amounts use the gross SRPBeforeTax, as in the cost calculation.
            Item.SellingTradeDiscountAmt = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax * Item.SellingTradeDiscount / _100),2);
            Item.SPCashDiscAmt = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax * Item.SPCashDisc / _100),2);

            foreach (var tl in taxes)
            {
                switch (tl.Order)
                {
                    case 1:
                        // The tax base subtracts both amount discounts and all three percentage
                        // discounts. Later stages use the same gross-up as the cost-side tax
                        // amounts.
                        tl.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
                                       * ((_100 - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _100) * tl.TaxRate / _100;
                        break;

                    case 2:
                        tl.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
                                       * ((_100 - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _100)
                                       * (_1 + taxRate1 / _100) * tl.TaxRate / _100;
                        break;

                    case 3:
                        tl.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
                                       * ((_100 - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _100)
                                       * (_1 + (taxRate1 + taxRate2) / _100) * tl.TaxRate / _100;
                        break;

                    case 4:
                        tl.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt)
                                       * ((_100 - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / _100)
                                       * (_1 + (taxRate1 + taxRate2 + taxRate3) / _100) * tl.TaxRate / _100;
                        break;
                }
            }


            // Position in the list decides the target slot, from 21 to 24, whatever each slot's
            // Order is.
            Item.TaxAmount21 = Math.Round(Convert.ToDecimal(taxes[0].TaxAmount), 2);
            Item.TaxAmount22 = Math.Round(Convert.ToDecimal(taxes[1].TaxAmount), 2);
            Item.TaxAmount23 = Math.Round(Convert.ToDecimal(taxes[2].TaxAmount), 2);
            Item.TaxAmount24 = Math.Round(Convert.ToDecimal(taxes[3].TaxAmount), 2);

            return Item;
        }
        #endregion

        /// <summary>
        /// Task.Yield returns control to the caller before any work, so callers that do not await
        /// it go on at once. Only purchase-side fields are copied, so the defaulting and "NaN"
        /// clearing in GetItemCP touch the copy and not ItemModel. Only the two cost prices are
        /// written back, and the full result goes to OnCPCalculated.
        /// </summary>
        private async Task CPCal()
        {
           await Task.Yield();
            var cpItem = new item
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
            _cpResult = GetItemCP(cpItem);

            ItemModel.CPBeforeTax = _cpResult.CPBeforeTax;
            ItemModel.CPAfterTax = _cpResult.CPAfterTax;

            await OnCPCalculated.InvokeAsync(_cpResult);
        }

        /// <summary>
        /// Lifted comparisons on a null price give false, so a null driving price does not return
        /// early. GetItemSP then treats that price as 0. Only a driving price of zero or less stops
        /// the calculation.
        /// </summary>
        private async Task SPCal()
        {
            await Task.Yield();

            if (ItemModel.CalSPBeforeTax == true && ItemModel.SRPBeforeTax <= 0)
                return;
            if (ItemModel.CalSPBeforeTax != true && ItemModel.SRPAfterTax <= 0)
                return;

            // The item discount fields are not copied, so GetItemSP sees them as null and uses 0.
            var spItem = new item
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
            // Only the two selling prices are written back; the discount and tax amounts stay in
            // _spResult, and no callback is raised.
            _spResult = GetItemSP(spItem);

            ItemModel.SRPBeforeTax = _spResult.SRPBeforeTax;
            ItemModel.SRPAfterTax = _spResult.SRPAfterTax;
        }

        #region Removal And Show Div

        /// <summary>
        /// Clears every purchase cost input and all four purchase tax slots. Orders go to null and
        /// rates to 0, and the selling side is left alone.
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
        /// With check false only a re-render happens. SamePurchaseSaleTax is set false before the
        /// RemoveTax calls, so those calls leave the selling tax slots as they are. Each RemoveTax
        /// also starts CPCal.
        /// </summary>
        private void RemoveCostDiv(bool check)
        {
            if (check == true)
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

                // For tax 1 only the name is cleared; its rate and order are left as they were.
                ItemModel.Fk_ItemTax_Name11 = null;
                ItemModel.SchemePurchase = 0;
                ItemModel.CashDiscountPurchase = 0;
                ItemModel.AmountDiscountPurchase = 0;

            }
            StateHasChanged();
        }

        /// <summary>
        /// Sets SamePurchaseSaleTax to true before the RemoveTax calls, so those calls also clear
        /// selling tax slots 2 to 4.
        /// </summary>
        private void ShowCostDiv(bool check)
        {
            if (check == true)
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
                // `!` on a bool? is lifted: !true is false, and false == true is false, so the
                // sales tax section ends up hidden.
                SalesTaxVisible = !ItemModel.SamePurchaseSaleTax == true;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Reveals the first hidden slot. When all four are shown it does nothing. Any group other
        /// than "PTax" acts on the sale array.
        /// </summary>
        private void AddTax(string group)
        {
            bool[] taxArray = group == "PTax" ? PurchaseTaxVisibility : SaleTaxVisibility;

            for (int i = 0; i < taxArray.Length; i++)
            {
                if (!taxArray[i])
                {
                    taxArray[i] = true;
                    break;
                }
            }

        }


        /// <summary>
        /// The tax number is the digits in id, so "PTax3" gives 3. An id with no digits makes
        /// int.Parse throw a FormatException. Only the slot named by id is hidden, and its purchase
        /// values are cleared. The matching sale slot is cleared too when the two sides are linked,
        /// and the cost is recomputed.
        /// </summary>
        private void RemoveTax(string id, string sTax)
        {
            int taxNo = int.Parse(new string(id.Where(char.IsDigit).ToArray()));

            SetTaxVisibility(id, false);
            SetPurchaseTaxValues(taxNo, null, null, 0);

            if (ItemModel.SamePurchaseSaleTax == true)
            {
                SetSaleTaxValues(taxNo, null, null, 0);
            }

            CPCal();
        }

        private void SetTaxVisibility(string id, bool visible)
        {
            // Index is taxNo - 1, so a number outside 1 to 4 throws IndexOutOfRangeException. An
            // id with neither prefix changes nothing.
            int taxNo = int.Parse(new string(id.Where(char.IsDigit).ToArray()));

            if (id.StartsWith("PTax"))
                PurchaseTaxVisibility[taxNo - 1] = visible;
            else if (id.StartsWith("STax"))
                SaleTaxVisibility[taxNo - 1] = visible;
        }


        /// <summary>
        /// Writes name, order and rate of one purchase slot. A tax number outside 1 to 4 does
        /// nothing.
        /// </summary>
        private void SetPurchaseTaxValues(int taxNo, string taxValue, int? order, decimal rate)
        {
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

        /// <summary>
        /// Same as SetPurchaseTaxValues for selling slots 21 to 24.
        /// </summary>
        private void SetSaleTaxValues(int taxNo, string taxValue, int? order, decimal rate)
        {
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



        /// <summary>
        /// Sales tax inputs show only when the link flag is not true; null counts as unlinked.
        /// </summary>
        private void OnSamePurchaseSaleTaxChanged()
        {
            HideShowSTax(ItemModel.SamePurchaseSaleTax != true);
        }

        private void HideShowSTax(bool action)
        {
            SalesTaxVisible = action;
        }

        #endregion

        #region Purchase Tax Change

        /// <summary>
        /// Records the chosen tax, takes its rate from the dropdown and forces order 1, then queues
        /// the cost calculation. When the sides are linked, the rate goes to the matching sale slot
        /// too and the selling price is queued. The two debounced calls are awaited one after the
        /// other, so the second does not cancel the first.
        /// </summary>
        private async Task PTaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
        {
            string selectedValue = Dropdown.Value?.ToString();

            switch (TaxRateID)
            {
                case 1: ItemModel.Fk_ItemTax_Name11 = selectedValue; break;
                case 2: ItemModel.Fk_ItemTax_Name12 = selectedValue; break;
                case 3: ItemModel.Fk_ItemTax_Name13 = selectedValue; break;
                case 4: ItemModel.Fk_ItemTax_Name14 = selectedValue; break;
            }

            UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate1{TaxRateID}", STaxID);
            PTaxOrder($"PTax{TaxRateID}Or");
            await DebouncedCalc(async () => await CPCal());

            if (ItemModel.SamePurchaseSaleTax is true)
            {
                UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate2{TaxRateID}", STaxID);
                await DebouncedCalc(async () => await SPCal());
            }
        }

        /// <summary>
        /// Any selection through PTaxChange puts that purchase slot at stage 1. Strings matching no
        /// case leave every order unchanged.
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

        #endregion

        #region Sale Tax Change
        private async Task STaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
        {
            Console.WriteLine("Hello" + TaxRateID);
            UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate1{TaxRateID}", STaxID);
            PTaxOrder($"STax{TaxRateID}Or");
            // Recomputes the selling price through the same debounce as the other handlers.
            await DebouncedCalc(async () => await SPCal());
        }
        #endregion

        #region Tax Order Change
        /// <summary>
        /// Non-numeric input gives a null order, which GetItemCP and GetItemSP treat as 0, so that
        /// tax drops out of every stage. Only slots 2 to 4 are handled, and linked sale slots get
        /// the same order. Both prices are then recomputed together, selling first.
        /// </summary>
        private async Task PTxOrChange(ChangeEventArgs DD, string ID)
        {
            var selectedValue = DD.Value?.ToString();
            int? order = int.TryParse(selectedValue, out var parsedOrder) ? parsedOrder : null;

            switch (ID)
            {
                case "Tax2Or":
                    ItemModel.TaxOrder12 = order;
                    break;
                case "Tax3Or":
                    ItemModel.TaxOrder13 = order;
                    break;
                case "Tax4Or":
                    ItemModel.TaxOrder14 = order;
                    break;
            }

            if (ItemModel.SamePurchaseSaleTax is true)
            {
                switch (ID)
                {
                    case "Tax2Or":
                        ItemModel.TaxOrder22 = order;
                        break;
                    case "Tax3Or":
                        ItemModel.TaxOrder23 = order;
                        break;
                    case "Tax4Or":
                        ItemModel.TaxOrder24 = order;
                        break;
                }
            }

            await DebouncedCalc(async () =>
            {
                await SPCal();
                await CPCal();
            });
        }

        /// <summary>
        /// The id picks one of eight rate fields, purchase TaxRate11 to TaxRate14 or sale TaxRate21
        /// to TaxRate24. An unknown id does nothing.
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
        /// Returns null for a tax number outside 1 to 4.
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
        /// Selling tax names are addressed by ids "STax1In" to "STax4In"; any other id does
        /// nothing.
        /// </summary>
        private void SetSalesTaxValue(string staxId, string value)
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


        #endregion


        #region UpdateTaxRate

        /// <summary>
        /// The rate is the numeric Text of the dropdown entry whose Value matches the selection. A
        /// missing list, no match or non-numeric text all give 0, since decimal.TryParse sets its
        /// out value to 0 on failure and parses with the current culture. When the sides are
        /// linked, a positive rate copies the selection and the purchase order into the sale slot,
        /// and 0 clears both.
        /// </summary>
        private void UpdateTaxRate(ChangeEventArgs Dropdown, int TaxNo, string TaxRateID, string STaxID)
        {
            string selectedValue = Dropdown.Value?.ToString();
            decimal TaxRate = 0;
            string? selectedText = null;
            if (_dropdowns.TryGetValue("TaxRate", out var items))
            {
                selectedText = items.FirstOrDefault(x => x.Value == selectedValue)?.Text;
            }

            decimal.TryParse(selectedText, out TaxRate);

            SetPurchaseTaxRate(TaxRateID, TaxRate);

            if (ItemModel.SamePurchaseSaleTax is true)
            {
                if (TaxRate > 0)
                {
                    SetSalesTaxValue(STaxID, selectedValue);
                    var order = GetPurchaseTaxOrder(TaxNo);
                    SetSalesTaxOrder(TaxNo, order);
                }
                else
                {
                    SetSalesTaxValue(STaxID, null);
                    SetSalesTaxOrder(TaxNo, null);
                }
            }
        }

        /// <summary>
        /// Uses the indexer, so it throws KeyNotFoundException if no "TaxRate" list has been stored
        /// yet, unlike UpdateTaxRate which uses TryGetValue. An unmatched value or unparsable text
        /// gives 0.
        /// </summary>
        private decimal GetTaxRateFromDropdown(string value)
        {
            var item = _dropdowns["TaxRate"].FirstOrDefault(x => x.Value == value);
            return item != null && decimal.TryParse(item.Text, out var rate) ? rate : 0;
        }

        /// <summary>
        /// isPurchase picks slots 11 to 14 or 21 to 24. A tax number outside 1 to 4 does nothing.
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

        /// <summary>
        /// Copies name, order and rate from one purchase slot to the matching selling slot, whether
        /// or not the sides are linked.
        /// </summary>
        private void CopyPurchaseToSellingTax(int taxNo)
        {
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

        /// <summary>
        /// Does nothing unless the sides are linked. It then resets the selling slot with the same
        /// values RemoveTax uses: null name and order, rate 0.
        /// </summary>
        private void ClearLinkedSellingTax(int taxNo)
        {
            if (ItemModel.SamePurchaseSaleTax is not true)
                return;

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
        /// Token for the calculation waiting in DebouncedCalc; each new call replaces it.
        /// </summary>
        private CancellationTokenSource? _calcCts;

        /// <summary>
        /// Trailing debounce. Cancelling the previous token ends that call's 120 ms delay with a
        /// TaskCanceledException, which is swallowed, so only the last request in a burst runs.
        /// Cancelling has no effect once calc() has started.
        /// </summary>
        private async Task DebouncedCalc(Func<Task> calc)
        {
            _calcCts?.Cancel();   // cancel previous pending calc
            _calcCts = new CancellationTokenSource();

            try
            {
                await Task.Delay(120, _calcCts.Token); // wait a little
                await calc();
            }
            catch (TaskCanceledException) { }
        }

        /// <summary>
        /// Does nothing until the host reports JS ready. It hands the same ItemModel instance to
        /// OnSave, with no validation run here.
        /// </summary>
        private async Task Submit()
        {
            if (!IsJsReady) return;
            await OnSave.InvokeAsync(ItemModel);
        }

        #endregion

        /// <summary>
        /// One tax slot used only inside GetItemCP and GetItemSP. Order (1 to 4) picks the
        /// compounding stage, TaxRate is a percentage and TaxAmount is filled by the second pass.
        /// The result is matched back to a slot by list position, not by Name.
        /// </summary>
        public class TaxList
        {
            public string Name { get; set; }
            public int? Order { get; set; }
            public decimal? TaxRate { get; set; }
            public decimal? TaxAmount { get; set; }
            public decimal? TaxAmount1 { get; set; }
        }
    }
}
