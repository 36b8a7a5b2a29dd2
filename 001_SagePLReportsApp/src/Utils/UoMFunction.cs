/*
 * Works out the unit of measure for the selected order's product, given a nullable index into the
 * UoMDefaultSelected enum. One method returns the conversion factor and the other returns the unit
 * name, both read from OrderRepository.SelectedOrder.ProductView. Any exception, including a
 * missing selected order, is caught and turned into the primary fallback: factor 1, or the primary
 * UoM name.
 */
using Sage.PL.Manufacturing.Core.Enums;
using Sage.PL.Reports.Services.Interfaces.Orders;
using System.Globalization;

namespace Sage.PL.Reports.App.Utils
{
    public class UoMFunction
    {
        /// <summary>
        /// Returns the factor for the Add1, Add2 or Def unit, and 1 for Primary, for an integer
        /// outside the enum, or for a null selection. A factor of 0 is also replaced by 1. For
        /// example, Add2 with a stored converter of 2.5 returns 2.5, while Def with a stored
        /// converter of 0 returns 1.
        /// </summary>
        public static decimal GetSelectedUoMConverter(int? _UoMDefaultSelected, IOrderRepository OrderRepository)
        {
            decimal UoMConverter = decimal.One;
            try
            {
                if (_UoMDefaultSelected.HasValue)
                {
                    // Casting an int to an enum never fails, so an unknown value reaches the
                    // default branch instead of throwing.
                    switch ((UoMDefaultSelected)_UoMDefaultSelected)
                    {
                        case UoMDefaultSelected.Add1:
                            UoMConverter = OrderRepository.SelectedOrder.ProductView.UoMAdd1Converter;
                            break;

                        case UoMDefaultSelected.Add2:
                            UoMConverter = OrderRepository.SelectedOrder.ProductView.UoMAdd2Converter;
                            break;

                        case UoMDefaultSelected.Def:
                            UoMConverter = OrderRepository.SelectedOrder.ProductView.UoMDefConverter;
                            break;

                        case UoMDefaultSelected.Primary:
                            UoMConverter = decimal.One;
                            break;

                        default:
                            UoMConverter = decimal.One;
                            break;
                    }
                }
                else
                {
                    return UoMConverter;
                }

                decimal dConvert = decimal.One;
                // Written and read with the invariant culture, so the factor is the same under any
                // culture's separators. When parsing fails, dConvert becomes 0 and falls back to 1 below.
                decimal.TryParse(UoMConverter.ToString(CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out dConvert);
                if (dConvert == decimal.Zero)
                {
                    dConvert = decimal.One;
                }

                return dConvert;
            }
            catch (System.Exception)
            {
                return decimal.One;
            }
        }

        /// <summary>
        /// Returns the unit name matching the selection. Primary, unknown values and a null
        /// selection all give the product's primary UoM. On a null selection, a missing order or
        /// product view gives "".
        /// </summary>
        public static string GetSelectedUoM(int? _UoMDefaultSelected, IOrderRepository OrderRepository)
        {
            string UoM = "";
            try
            {
                if (_UoMDefaultSelected.HasValue)
                {
                    switch ((UoMDefaultSelected)_UoMDefaultSelected)
                    {
                        case UoMDefaultSelected.Add1:
                            UoM = OrderRepository.SelectedOrder.ProductView.UoMAdd1;
                            break;

                        case UoMDefaultSelected.Add2:
                            UoM = OrderRepository.SelectedOrder.ProductView.UoMAdd2;
                            break;

                        case UoMDefaultSelected.Def:
                            UoM = OrderRepository.SelectedOrder.ProductView.UoMDef;
                            break;

                        case UoMDefaultSelected.Primary:
                            UoM = OrderRepository.SelectedOrder.ProductView.UoM;
                            break;

                        default:
                            UoM = OrderRepository.SelectedOrder.ProductView.UoM;
                            break;
                    }
                }
                else
                {
                    return OrderRepository.SelectedOrder?.ProductView?.UoM ?? UoM;
                }

                return UoM;
            }
            catch (System.Exception)
            {
                // The null-conditional operators keep this fallback from throwing again when the
                // order or its product view is missing.
                return OrderRepository?.SelectedOrder?.ProductView?.UoM ?? "";
            }
        }
    }
}
