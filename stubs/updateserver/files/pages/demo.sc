//示例页面
class app=loadcom(appbase);
class page=loadcom(page);
class b1=loadcom(button);


start();
