using System.Data;

namespace ElleLix.HistClient.Database
{
   public delegate void GetDataSetCompletedEventHandler(object sender, DataSet dataSet);
   public delegate void GetHistorianDataCompletedEventHandler(object sender, DataSet dataSet);
   public delegate void GetAnnotationsCompletedEventHandler(object sender, DataSet dataSet);
   public delegate void ExecuteNonQueryCompletedEventHandler(object sender, int rowsAffected);
   public delegate void ExecuteSingleIntValueCompletedEventHandler(object sender, int value);
   public delegate void ExecuteSingleStringValueCompletedEventHandler(object sender, string value);
}
