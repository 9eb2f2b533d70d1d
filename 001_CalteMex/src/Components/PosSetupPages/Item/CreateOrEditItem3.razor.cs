/*
 * Drives an item entry form: it binds one item instance, loads its option lists once the company
 * and group are known, shows or hides up to four purchase and four sales tax rows, and recomputes
 * prices as inputs change. Option lists are found by reflection on properties that carry
 * FormDropdownAttribute and fetched through the dropdown service, keyed by property name; the tax
 * handlers read a chosen option's rate from the TaxRate list. Most tax and order edits pass
 * through a shared 120 ms debounce into SPCal or CPCal, and SPCal runs GetItemSP on a snapshot,
 * copies both selling prices back and raises OnSPCalculated. Focus requests and dropdown reloads
 * wait for OnAfterRenderAsync, so they act on rendered markup.
 */
using CalteMex;
using CalteMex.Models.ViewPos;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;

namespace CalteMex.Components.PosSetupPages.Item
{
    public partial class CreateOrEditItem3
    {
        [Inject] HttpClient Http { get; set; } = null!;
        /// <summary>
        /// Supplies every option list; LoadDropdownsAsync calls it once per attributed property
        /// whose dependencies all have values.
        /// </summary>
        [Inject] CalteMex.Services.FormDropdownService2 DropdownService { get; set; } = null!;

        /// <summary>
        /// Edited in place: every handler writes straight into this instance, so the parent that
        /// passed it sees the changes without a callback. OnInitialized defaults its four flags
        /// only for the instance present at first initialization.
        /// </summary>
        [Parameter] public item ItemModel { get; set; } = new item();

        /// <summary>
        /// Keyed by item property name, the property carrying FormDropdownAttribute; UpdateTaxRate
        /// depends on the "TaxRate" entry, whose option Text holds the numeric rate.
        /// </summary>
        private readonly Dictionary<string, List<DropDownItem>> _dropdowns = new();

        /// <summary>
        /// Rebuilt, together with the message store, only when a different item instance arrives,
        /// so validation state survives re-renders of the same model.
        /// </summary>
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;

        // Track previous model instance
        private item _lastModel;

        [Parameter] public EventCallback<item> OnSave { get; set; }
        /// <summary>
        /// Receives the whole computed snapshot from GetItemSP, including the tax and discount
        /// amounts that SPCal does not copy back into ItemModel.
        /// </summary>
        [Parameter] public EventCallback<item> OnSPCalculated { get; set; }

        /// <summary>
        /// Bumped once at the end of each dropdown load, so markup keyed on it gets a new value
        /// whenever fresh lists arrive.
        /// </summary>
        private int _dropdownRenderKey = 0;

        // Visibility flags
        private bool CostPriceDivVisible = true;
        private bool ItemPricingDetailVisible = true;
        private bool SamePurchaseSaleTaxDivVisible = true;
        private bool ShowCPDivVisible = false;
        private bool SalesTaxVisible = false;
        // Dynamic tax row visibility
        private bool[] PurchaseTaxVisibility = new bool[4];
        /// <summary>
        /// In both arrays index 0 to 3 stands for tax rows 1 to 4; SetTaxVisibility maps row N to
        /// index N - 1 and AddTax reveals the lowest hidden index.
        /// </summary>
        private bool[] SaleTaxVisibility = new bool[4];

        /// <summary>
        /// Id of an element to focus after the next render; OnAfterRenderAsync consumes it and
        /// resets it to null so the focus is applied once.
        /// </summary>
        private string? _pendingFocusId;
        bool _dropdownsLoaded = false;
        /// <summary>
        /// Starts null, so the first render where CanLoadDropdowns passes always differs from the
        /// key and triggers a load.
        /// </summary>
        string _lastDropdownKey;

        private item _cpResult;
        private item _spResult;

        /// <summary>
        /// Gates both dropdown loading and Submit; while false, neither happens.
        /// </summary>
        [Parameter] public bool IsJsReady { get; set; }


        /// <summary>
        /// Runs once per component instance. Only the first purchase and sales tax rows start
        /// visible, and AddTax reveals the rest one at a time; the four nullable flags on the model
        /// become false where they were null, so each starts as an explicit false.
        /// </summary>
        protected override void OnInitialized()
        {
            // Initialize tax visibility
            PurchaseTaxVisibility = new[] { true, false, false, false };
            SaleTaxVisibility = new[] { true, false, false, false };

            // Initialize boolean values
            ItemModel.CalSPBeforeTax ??= false;
            ItemModel.SamePurchaseSaleTax ??= false;
            ItemModel.ShowCostPrice ??= false;
            ItemModel.HideCostPrice ??= false;
        }

        /// <summary>
        /// Compares by reference, not by value: a parent that passes a new item, even one with
        /// equal fields, gets a fresh EditContext and message store, while property edits on the
        /// same instance keep the existing ones.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (!ReferenceEquals(_lastModel, ItemModel))
            {
                _lastModel = ItemModel;
                _editContext = new EditContext(ItemModel);
                _messageStore = new ValidationMessageStore(_editContext);
            }
        }

       


        /// <summary>
        /// With CompId "C1" and CompGroupId "G2" the key is "C1|G2"; a change to either yields a
        /// different key and so a reload.
        /// </summary>
        string GetDropdownKey()
        {
            // যেগুলো change করলে dropdown items পাল্টে যাবে—তাদের combine করে key
            return ItemModel.CompId + "|" + ItemModel.CompGroupId;
        }

        /// <summary>
        /// Focus is handled first, once the target element has been rendered. The dropdown key is
        /// stored before the load is awaited, so a render during the load sees the same key and
        /// does not start a second load; the StateHasChanged afterwards causes one more render,
        /// which finds the key unchanged and stops.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (_pendingFocusId is not null)
            {
                await JS.InvokeVoidAsync("focusElement", _pendingFocusId);
                _pendingFocusId = null;
            }

            if (!CanLoadDropdowns()) return;

            // key change হলেই reload
            var key = GetDropdownKey();
            if (_lastDropdownKey != key)
            {
                _lastDropdownKey = key;

                await LoadDropdownsAsync();
                StateHasChanged();
            }

        }

        /// <summary>
        /// True only when IsJsReady holds and both CompId and CompGroupId have non-blank text;
        /// until then no lists are fetched and _lastDropdownKey stays as it was.
        /// </summary>
        bool CanLoadDropdowns()
        {
            return IsJsReady &&
                   !string.IsNullOrWhiteSpace(ItemModel.CompId) &&
                   !string.IsNullOrWhiteSpace(ItemModel.CompGroupId);

        }

        

        /// <summary>
        /// Walks the public properties of item that carry FormDropdownAttribute, one awaited
        /// service call at a time. Each name in DependsOn is read from ItemModel by reflection and
        /// sent as a query parameter under that same name; a null or empty value, or a name that is
        /// not a property of item, stops that property's lookup and stores an empty list instead of
        /// calling the service. An attribute with no dependencies is always fetched, with empty
        /// parameters.
        /// </summary>
        private async Task LoadDropdownsAsync()
        {
            // ✅ Reflection-সহ Dropdown লোড
            var props = typeof(item).GetProperties()
                                      .Where(p => p.GetCustomAttribute<FormDropdownAttribute>() != null);

            foreach (var prop in props)
            {
                var attr = prop.GetCustomAttribute<FormDropdownAttribute>()!;
                var queryParams = new Dictionary<string, string?>();

                bool missingDependency = false;

                foreach (var depProp in attr.DependsOn)
                {
                    var depValue = typeof(item)
                                    .GetProperty(depProp)?
                                    .GetValue(ItemModel)?.ToString();

                    if (string.IsNullOrEmpty(depValue))
                    {
                        missingDependency = true;
                        break;
                    }

                    queryParams[depProp] = depValue;
                }

                if (missingDependency)
                    _dropdowns[prop.Name] = new List<DropDownItem>();
                else
                    _dropdowns[prop.Name] = await DropdownService.GetAsync(attr.ApiName, attr.ApiUrl, queryParams);
            }

            // Runs after every property has been processed, so one render shows all the new lists
            // together.
            _dropdownRenderKey++;
            await InvokeAsync(StateHasChanged);


        }


        ValueTask FocusAsync(string id) => JS.InvokeVoidAsync("focusElement", id);

        /// <summary>
        /// CalSPBeforeTax of true sends focus to SRPBeforeTax; false or null sends it to
        /// SRPAfterTax.
        /// </summary>
        Task OnSPCheckboxChanged()
        {
            _pendingFocusId = ItemModel.CalSPBeforeTax == true
                ? "SRPBeforeTax"
                : "SRPAfterTax";

            // Blazor-এ re-render হলে afterrender ট্রিগার হবেই, তাই শুধু set করলেই হবে
            return Task.CompletedTask;
        }


        /// <summary>
        /// Turns null into 0 on every selling input that GetItemSP reads, except the item
        /// discounts, which GetItemSP defaults itself; it changes the passed object and returns
        /// that same reference.
        /// </summary>
        public item ReturnSPValue(item csItem)
        {
            // Convert nullable values to 0 if null
            csItem.SRPBeforeTax ??= 0;
            csItem.SRPAfterTax ??= 0;
            csItem.SellingTradeDiscount ??= 0;
            csItem.SPCashDisc ??= 0;
            csItem.SellingAmountDiscount ??= 0;

            csItem.TaxRate21 ??= 0;
            csItem.TaxRate22 ??= 0;
            csItem.TaxRate23 ??= 0;
            csItem.TaxRate24 ??= 0;

            csItem.TaxOrder21 ??= 0;
            csItem.TaxOrder22 ??= 0;
            csItem.TaxOrder23 ??= 0;
            csItem.TaxOrder24 ??= 0;

            return csItem;
        }

        /// <summary>
        /// Works on the passed object and returns it, changed: it fills whichever selling price was
        /// not the input, the trade and cash discount amounts, and the four TaxAmount2N fields. All
        /// arithmetic is decimal, because each int constant meets a decimal? operand, so 90 / 100
        /// gives 0.9 and not 0.
        /// </summary>
        public item GetItemSP(item Item)
        {
            int hundredDecimal = 100;
            int oneDecimal = 1;

            Item = ReturnSPValue(Item);

            // A present item discount amount is also copied into SRPItemDiscountAmt; a missing one
            // becomes 0 so the after-tax branch and the tax amounts can subtract it.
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

            // One entry per sales tax slot, in slot order, so index 0 to 3 later maps back to
            // TaxAmount21 to TaxAmount24.
            List<TaxList> objTaxList = new List<TaxList>();

            var tax1 = new TaxList();
            tax1.Name = "T1";
            tax1.Order = Item.TaxOrder21;
            tax1.TaxRate = Item.TaxRate21;
            objTaxList.Add(tax1);

            var tax2 = new TaxList();
            tax2.Name = "T2";
            tax2.Order = Item.TaxOrder22;
            tax2.TaxRate = Item.TaxRate22;
            objTaxList.Add(tax2);

            var tax3 = new TaxList();
            tax3.Name = "T3";
            tax3.Order = Item.TaxOrder23;
            tax3.TaxRate = Item.TaxRate23;
            objTaxList.Add(tax3);

            var tax4 = new TaxList();
            tax4.Name = "T4";
            tax4.Order = Item.TaxOrder24;
            tax4.TaxRate = Item.TaxRate24;

            objTaxList.Add(tax4);

            decimal? Tax1IP = 0;
            decimal? Tax2IP = 0;
            decimal? Tax3IP = 0;
            decimal? Tax4IP = 0;

            // Sums the rates that share an order into one bucket per order; an order outside 1 to
            // 4, including the 0 that ReturnSPValue puts in place of null, adds to no bucket. Two
            // taxes of order 1 at 5 and 3 give Tax1IP = 8.
            foreach (var item in objTaxList)
            {
                switch (item.Order)
                {
                    case 1:
                        Tax1IP = Tax1IP + item.TaxRate;
                        break;
                    case 2:
                        Tax2IP = Tax2IP + item.TaxRate;
                        break;
                    case 3:
                        Tax3IP = Tax3IP + item.TaxRate;
                        break;
                    case 4:
                        Tax4IP = Tax4IP + item.TaxRate;
                        break;
                }
            }

            // Each order bucket compounds on the amount after the lower ones. Before-tax 100,
            // trade discount 10, no cash or amount discount, T1 at 5 with order 1 and T2 at 10
            // with order 2: 100 x 0.9 x 1.05 x 1.10 = 103.95.
            if (Item.CalSPBeforeTax == true)
            {
                Item.SRPAfterTax =
                    (Item.SRPBeforeTax - Item.SellingAmountDiscount) *
                    ((hundredDecimal - (Item.SPCashDisc + Item.SellingTradeDiscount)) / hundredDecimal) *
                    ((hundredDecimal + Tax1IP) / hundredDecimal) *
                    ((hundredDecimal + Tax2IP) / hundredDecimal) *
                    ((hundredDecimal + Tax3IP) / hundredDecimal) *
                    ((hundredDecimal + Tax4IP) / hundredDecimal);

                // Math.Round on decimal uses banker's rounding by default, so 2.345 becomes 2.34
                // and 2.355 becomes 2.36.
                Item.SRPAfterTax = Math.Round(Convert.ToDecimal(Item.SRPAfterTax), 2);
            }
            else
            {
                // Divides the after-tax price by the same chain of factors, with ItemDiscountPer
                // added to the percentage discounts, and then adds back the amount discounts:
                // 103.95 / (0.9 x 1.05 x 1.10) + 0 = 100 for the inputs above. If the percentage
                // discounts sum to 100, the divisor is 0 and the decimal division throws
                // DivideByZeroException.
                Item.SRPBeforeTax =
                    Item.SRPAfterTax /
                    (((hundredDecimal - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / hundredDecimal) *
                     ((hundredDecimal + Tax1IP) / hundredDecimal) *
                     ((hundredDecimal + Tax2IP) / hundredDecimal) *
                     ((hundredDecimal + Tax3IP) / hundredDecimal) *
                     ((hundredDecimal + Tax4IP) / hundredDecimal)) +
                    Item.SellingAmountDiscount + Item.ItemDiscountAmt;

                Item.SRPBeforeTax = Math.Round(Convert.ToDecimal(Item.SRPBeforeTax), 2);
            }

            // Both amounts come from the before-tax price, whichever branch ran: a 10 percent
            // trade discount on 100 gives 10.00.
            Item.SellingTradeDiscountAmt = Math.Round(Convert.ToDecimal((Item.SRPBeforeTax * Item.SellingTradeDiscount) / hundredDecimal), 2);
            Item.SPCashDiscAmt = Math.Round(Convert.ToDecimal((Item.SRPBeforeTax * Item.SPCashDisc) / hundredDecimal), 2); 

            // Each tax is charged on the discounted base times the buckets of every lower order,
            // so later orders tax earlier taxes. In the example the base is 100 x 0.9 = 90; T1
            // gives 90 x 5 / 100 = 4.5 and T2 gives 90 x 1.05 x 10 / 100 = 9.45, and 90 + 4.5 +
            // 9.45 = 103.95. A tax whose order is outside 1 to 4 keeps a null amount.
            foreach (var tax in objTaxList)
            {
                switch (tax.Order)
                {
                    case 1:
                        {
                            tax.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt) * ((hundredDecimal - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / hundredDecimal) * tax.TaxRate / hundredDecimal;
                            break;
                        }
                    case 2:
                        {
                            tax.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt) * ((hundredDecimal - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / hundredDecimal) * (oneDecimal + Tax1IP / hundredDecimal) * tax.TaxRate / hundredDecimal;
                            break;
                        }
                    case 3:
                        {
                            tax.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt) * ((hundredDecimal - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / hundredDecimal) * (oneDecimal + (Tax1IP + Tax2IP) / hundredDecimal) * tax.TaxRate / hundredDecimal;
                            break;
                        }
                    case 4:
                        {
                            tax.TaxAmount = (Item.SRPBeforeTax - Item.SellingAmountDiscount - Item.ItemDiscountAmt) * ((hundredDecimal - (Item.SPCashDisc + Item.SellingTradeDiscount + Item.ItemDiscountPer)) / hundredDecimal) * (oneDecimal + (Tax1IP + Tax2IP + Tax3IP) / hundredDecimal) * tax.TaxRate / hundredDecimal;
                            break;
                        }
                }
            }

            // Convert.ToDecimal turns a null amount into 0, so a tax with no usable order is
            // stored as 0.00.
            Item.TaxAmount21 = Math.Round(Convert.ToDecimal(objTaxList[0].TaxAmount), 2);

            Item.TaxAmount22 = Math.Round(Convert.ToDecimal(objTaxList[1].TaxAmount), 2);

            Item.TaxAmount23 = Math.Round(Convert.ToDecimal(objTaxList[2].TaxAmount), 2);

            Item.TaxAmount24 = Math.Round(Convert.ToDecimal(objTaxList[3].TaxAmount), 2);

            return Item;
        }

        // Cost Price Calculation
        private async Task CPCal()
        {
            await Task.Yield();

            var itemModel = new item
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

            ItemModel.CPBeforeTax = _cpResult.CPBeforeTax;
            ItemModel.CPAfterTax = _cpResult.CPAfterTax;
        }
        /// <summary>
        /// Skips the calculation when the price being converted from is 0 or negative. A null price
        /// is not caught by these checks, since a lifted comparison with null is false;
        /// ReturnSPValue then treats it as 0. The snapshot carries only the selling inputs, so
        /// GetItemSP's null-to-0 defaulting never lands on ItemModel; only the two prices are
        /// copied back before the whole snapshot is raised through OnSPCalculated.
        /// </summary>
        private async Task SPCal()
        {
            // Returns to the caller once before doing any work, so the rest runs as a later
            // continuation.
            await Task.Yield();
            if(ItemModel.CalSPBeforeTax == true)
            {
                if(ItemModel.SRPBeforeTax <= 0)
                {
                    return;
                }
            }
            if(ItemModel.CalSPBeforeTax != true)
            {
                if (ItemModel.SRPAfterTax <= 0)
                {
                    return;
                }
            }
            var itemModel = new item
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

            _spResult = GetItemSP(itemModel);
            ItemModel.SRPBeforeTax = _spResult.SRPBeforeTax;
            ItemModel.SRPAfterTax = _spResult.SRPAfterTax;
            await OnSPCalculated.InvokeAsync(_spResult);
        }


        /// <summary>
        /// Puts every purchase-side field back to its empty state: zero amounts and rates, and null
        /// tax names and orders for slots 1 to 4. Sales-side fields are left as they are.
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
        /// Does nothing but re-render when check is false. Turning SamePurchaseSaleTax off before
        /// the RemoveTax calls matters: RemoveTax then clears only purchase rows 2 to 4 and leaves
        /// the matching sales rows in place. Each RemoveTax starts its own unawaited SPCal. Row 1
        /// loses only its tax name; its order and rate stay.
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
        /// Mirrors RemoveCostDiv, except that SamePurchaseSaleTax is turned on before the RemoveTax
        /// calls, so clearing purchase rows 2 to 4 also clears sales rows 2 to 4. SalesTaxVisible
        /// therefore ends false, since the flag was just set to true.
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

                SalesTaxVisible = !ItemModel.SamePurchaseSaleTax ?? false;
            }
            StateHasChanged();
         }

        /// <summary>
        /// "PTax" selects the purchase array and any other string the sales array. The first hidden
        /// row is shown: with rows shown, hidden, shown, hidden, row 2 appears; when all four are
        /// shown nothing changes.
        /// </summary>
        private void AddTax(string group)
        {
            var taxArray = group == "PTax" ? PurchaseTaxVisibility : SaleTaxVisibility;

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
        /// The row number is taken from the digits in id, so "STax2" gives 2; the id must contain
        /// exactly one number from 1 to 4. The recalculation is started without being awaited.
        /// </summary>
        private void RemoveTax(string id, string sTax)
        {

            int index = int.Parse(new string(id.Where(char.IsDigit).ToArray()));

            // Hide UI
            SetTaxVisibility(id, false);

            // Clear fk_ItemTax_NameX: a sales row clears its own slot; a purchase row clears the
            // purchase slot, and the sales slot too when purchase and sales taxes are linked.
            if (id.StartsWith("STax"))
            {
                SetSaleTaxValues(index, null, null, 0);
            }
            else
            {
                SetPurchaseTaxValues(index, null, null, 0);
                if (ItemModel.SamePurchaseSaleTax == true)
                {
                    SetSaleTaxValues(index, null, null, 0);
                }
            }
            // Recalculate the selling price (the cost price is worked out in form 2).
            _ = SPCal();
        }

        /// <summary>
        /// Ids that start with neither PTax nor STax change nothing, but their digits are still
        /// parsed, so an id with no digit throws FormatException from int.Parse.
        /// </summary>
        private void SetTaxVisibility(string id, bool visible)
        {
            int index = int.Parse(new string(id.Where(char.IsDigit).ToArray()));

            if (id.StartsWith("PTax"))
                PurchaseTaxVisibility[index - 1] = visible;
            else if (id.StartsWith("STax"))
                SaleTaxVisibility[index - 1] = visible;
        }

        /// <summary>
        /// Slots 1 to 4 map to the purchase fields ending 11 to 14; any other number is ignored.
        /// </summary>
        private void SetPurchaseTaxValues(int taxNo, string? taxValue, int? order, decimal rate)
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
        /// Writes the sales fields ending 21 to 24 in the same way; other slot numbers are ignored.
        /// </summary>
        private void SetSaleTaxValues(int taxNo, string? taxValue, int? order, decimal rate)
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
        /// The sales tax section is shown whenever the link is not true, null included, and hidden
        /// only when purchase and sales taxes are linked.
        /// </summary>
        private void OnSamePurchaseSaleTaxChanged()
        {
            bool action = ItemModel.SamePurchaseSaleTax != true;
            HideShowSTax(action);
        }

        private void HideShowSTax(bool action)
        {
            SalesTaxVisible = action;
        }

        /// <summary>
        /// The order of steps matters. The first UpdateTaxRate writes the purchase rate and, when
        /// linked, copies the tax name and the purchase order as it stands before PTaxOrder runs;
        /// PTaxOrder then sets the purchase order to 1, and the second UpdateTaxRate, with the
        /// TaxRate2N id, writes the sales rate and copies that new order. The link flag is read
        /// after the first debounced wait, so a toggle during the wait decides whether the sales
        /// side is updated.
        /// </summary>
        private async Task PTaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
        {
            var selectedValue = Dropdown.Value?.ToString();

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

            UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate1{TaxRateID}", STaxID);

            PTaxOrder($"PTax{TaxRateID}Or");
            await DebouncedCalc(async () => { await CPCal(); });

            if (ItemModel.SamePurchaseSaleTax == true)
            {
                UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate2{TaxRateID}", STaxID);
                await DebouncedCalc(async () => { await SPCal(); });
            }
        }

        /// <summary>
        /// Every purchase tax picked through PTaxChange starts at order 1; ids other than PTax1Or
        /// to PTax4Or are ignored.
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
        /// <summary>
        /// SetSalesTaxOrder runs after UpdateTaxRate, so when purchase and sales are linked, the
        /// purchase order that UpdateTaxRate copied across is overwritten and the sales row ends at
        /// order 1. The rate goes through the TaxRate2N id, which writes a sales rate field.
        /// </summary>
        private async Task STaxChange(ChangeEventArgs Dropdown, int TaxRateID, string STaxID)
        {
            Console.WriteLine("Hello" + TaxRateID.ToString()); 

            SetSalesTaxValue(STaxID, Dropdown.Value?.ToString());
            UpdateTaxRate(Dropdown, TaxRateID, $"TaxRate2{TaxRateID}", STaxID);
            SetSalesTaxOrder(TaxRateID, 1);
            await DebouncedCalc(async () => { await SPCal(); });

        }
        /// <summary>
        /// Only rows 2 to 4 have an order control here; row 1 keeps whatever order it has.
        /// int.Parse throws on a null or non-numeric value. One debounced call runs SPCal and then
        /// CPCal, so both prices follow the new order.
        /// </summary>
        private async Task PTxOrChange(ChangeEventArgs DD, string ID)
        {
            var v = DD.Value?.ToString();

            switch (ID)
            {
                case "Tax2Or":
                    ItemModel.TaxOrder12 = int.Parse(v);
                    break;
                case "Tax3Or":
                    ItemModel.TaxOrder13 = int.Parse(v);
                    break;
                case "Tax4Or":
                    ItemModel.TaxOrder14 = int.Parse(v);
                    break;
            }
            if (ItemModel.SamePurchaseSaleTax == true)
            {

                switch (ID)
                {
                    case "Tax2Or":
                        ItemModel.TaxOrder22 = int.Parse(v);
                        break;
                    case "Tax3Or":
                        ItemModel.TaxOrder23 = int.Parse(v);
                        break;
                    case "Tax4Or":
                        ItemModel.TaxOrder24 = int.Parse(v);
                        break;
                }

            }
                await DebouncedCalc(async () => {

                    await SPCal();
                    await CPCal();
                });

        }

        /// <summary>
        /// Despite the name, it handles both the purchase ids TaxRate11 to TaxRate14 and the sales
        /// ids TaxRate21 to TaxRate24; any other id is ignored.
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
        /// Returns null for any slot outside 1 to 4.
        /// </summary>
        private int? GetPurchaseTaxOrder(int taxNo) => taxNo switch
        {
            1 => ItemModel.TaxOrder11,
            2 => ItemModel.TaxOrder12,
            3 => ItemModel.TaxOrder13,
            4 => ItemModel.TaxOrder14,
            _ => null
        };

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
        /// Only the ids STax1In to STax4In are recognised; any other id leaves the model as it was.
        /// </summary>
        private void SetSalesTaxValue(string staxId, string? value)
        {
            switch (staxId)
            {
                case "STax1In": ItemModel.Fk_ItemTax_Name21 = value; break;
                case "STax2In": ItemModel.Fk_ItemTax_Name22 = value; break;
                case "STax3In": ItemModel.Fk_ItemTax_Name23 = value; break;
                case "STax4In": ItemModel.Fk_ItemTax_Name24 = value; break;
            }
        }

        /// <summary>
        /// The chosen option's Value identifies it and its Text is parsed as the rate: an option
        /// with Value "a" and Text "12.5" gives 12.5. With no TaxRate list, no matching option, or
        /// Text that does not parse in the current culture, the rate is 0. When linked, a positive
        /// rate copies the option value and the current purchase order to the sales slot; a zero
        /// rate clears the sales name and order but leaves the sales rate field untouched.
        /// </summary>
        private void UpdateTaxRate(ChangeEventArgs Dropdown, int TaxNo, string TaxRateID, string STaxID)
        {
            var selectedValue = Dropdown.Value?.ToString();
            decimal rate = 0;
            string? value = null;

            // Get selected value from Dropdown Source
            if (_dropdowns.TryGetValue("TaxRate", out var taxRates))
            {
                value = taxRates
                    .FirstOrDefault(x => x.Value == selectedValue)?.Text;
            }

            decimal.TryParse(value, out rate);

            // Assign rate
            SetPurchaseTaxRate(TaxRateID, rate);

            // If same purchase/sales tax
            if (ItemModel.SamePurchaseSaleTax == true)
            {
                if (rate > 0)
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
        /// Does the same lookup as UpdateTaxRate, but the indexer throws KeyNotFoundException when
        /// the TaxRate list has not been loaded yet.
        /// </summary>
        private decimal GetTaxRateFromDropdown(string value)
        {
            var item = _dropdowns["TaxRate"]
                       .FirstOrDefault(x => x.Value == value);

            if (item == null || !decimal.TryParse(item.Text, out decimal result))
                return 0;

            return result;
        }

        /// <summary>
        /// isPurchase picks the fields ending 11 to 14, otherwise those ending 21 to 24; slots
        /// outside 1 to 4 are ignored.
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
        /// Copies the name, order and rate of one purchase slot onto the matching sales slot,
        /// overwriting whatever was there.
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
        /// Does nothing unless SamePurchaseSaleTax is exactly true; otherwise the sales slot is
        /// emptied, with null name and order and rate 0.
        /// </summary>
        private void ClearLinkedSellingTax(int taxNo)
        {
            if (ItemModel.SamePurchaseSaleTax != true) return;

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
        /// A new request cancels the one still waiting, so only the last request within 120 ms
        /// runs: changes at 0, 50 and 100 ms run one calculation, at about 220 ms. The token is not
        /// passed into calc, so once calc has started a later request cannot stop it. One source is
        /// shared by every caller, so a pending CPCal can be dropped by a new SPCal request.
        /// </summary>
        private async Task DebouncedCalc(Func<Task> calc)
        {
            // cancel previous delayed calc
            _calcCts?.Cancel();
            _calcCts = new CancellationTokenSource();

            try
            {
                // tiny debounce (120ms)
                await Task.Delay(120, _calcCts.Token);
                await calc();
            }
            catch (TaskCanceledException)
            {
                // ignore
            }
        }

        /// <summary>
        /// Shared by every DebouncedCalc caller; null until the first request.
        /// </summary>
        private CancellationTokenSource? _calcCts;


        /// <summary>
        /// Hands over the bound instance itself, not a copy, and only once IsJsReady is true;
        /// before that a submit does nothing.
        /// </summary>
        async Task Submit()
        {
            if (!IsJsReady) return;
            await OnSave.InvokeAsync(ItemModel);
        }

        /// <summary>
        /// Working record for one sales tax slot inside GetItemSP: Name is T1 to T4, Order selects
        /// the bucket, and TaxAmount receives that slot's computed tax.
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
